public interface IFrameObject : IGuidObject
{
    int aUpdateFrameSliceIdx { get; }

    int aTaskCount { get; set; }
}
