public interface IGuidObject
{
    uint aGuid { get; }

    void ResetGuid();
}
