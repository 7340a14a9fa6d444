/*
 * Abstract base for client-server connections that stores an address and a display name, and
 * declares the connect, send, receive and state-change calls that each subclass must implement.
 */
using WebSocketSharp;
using UnityEngine;

/// <summary>
/// Base communication between client and server. Concrete subclasses should implement connections using only this interface.
/// </summary>
public abstract class BaseServerCommMethod : ServerCommMethod
{
    /// <summary>
    /// Address passed to the constructor and kept for subclasses that open the connection.
    /// </summary>
    protected string connIp = "";
    protected string name = "";

    public abstract void ResetConnection();

    public abstract void EstablishConnection();

    public abstract void CloseConnection();

    public abstract void SendRequest(ServerRequestMessage request);

    public abstract void ResponseArrived(ServerResponseMessage response);

    public abstract void CommStateChanged(bool state);

    public abstract bool GetCommState();

    public BaseServerCommMethod(string connIp, string name)
    {
        this.connIp = connIp;
        this.name = name;
    }

    public string GetName()
    {
        return this.name;
    }

    /// <summary>
    /// Returns the connection name, so logs and debug views show the name instead of the type.
    /// </summary>
    public override string ToString()
    {
        return GetName();
    }
}
