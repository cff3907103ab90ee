public enum FrameUpdateLayer
{
    Layer0
}
