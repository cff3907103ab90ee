public interface IGameSocketNetworkProtocol
{
    void InitNetwork();
    void ConnectNetwork();
    void DisconnectNetwork();
}
