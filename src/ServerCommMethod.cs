/// <summary>
/// A way of talking to the game server; ServerCommunicator switches between these.
/// </summary>
public interface ServerCommMethod
{
    void ResetConnection();

    void EstablishConnection();

    void CloseConnection();

    void SendRequest(ServerRequestMessage request);

    bool GetCommState();

    string GetName();
}
