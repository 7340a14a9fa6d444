/*
 * Carries server requests and responses over a WebSocket, queuing requests while the socket is
 * down and sending them once it opens. Three fields hold the state: the socket, isOpeningSocket
 * for a connect in progress, and isSocketDead, which starts true. Open, close and message handlers
 * wrap their work in small coroutines handed to UnityMainThreadDispatcher, and these reach
 * CommStateChanged and ResponseArrived. ResetConnection and the close handler both return the
 * object to the dead state, so EstablishConnection can open a new socket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WebSocketSharp;

public class WebSocketCommMethod : BaseServerCommMethod 
{
    public WebSocketCommMethod(string connIp, string name) : base(connIp, name)
    {
        requestQueue = new List<ServerRequestMessage>();
    }
    
    /// <summary>
    /// Counts as connected only when a socket exists, the open handler has cleared isSocketDead,
    /// and the library reports the socket alive.
    /// </summary>
    public override bool GetCommState()
    {
        return socket != null && !isSocketDead && socket.IsAlive;
    }

    /// <summary>
    /// Logs the current state before tearing it down, then forces the dead state so that a later
    /// EstablishConnection is allowed to run.
    /// </summary>
    public override void ResetConnection()
    {
        bool isSocketAlive = socket != null && socket.IsAlive;
        string state = socket != null ? socket.ReadyState.ToString() : "null";
        string msg = string.Format("Reset connection. Socket is alive: {0}. Socket is dead: {1} Attempting to connect: {2}. Socket state: {3}", isSocketAlive,
            isSocketDead, isOpeningSocket , state);
        CrashManager.LogCrashlytics(msg);
        
        if (socket != null)
        {
        CloseConnection();
        }
        
        isOpeningSocket = false;
        isSocketDead = true;
        socket = null;
    }

    public override void SendRequest(ServerRequestMessage request)
    {
        if (request == null) return;
        
        // While disconnected, the request is queued instead of sent, and the queue may refuse it.
        if (!GetCommState())
        {
            //enqueue and later retry
            bool res = AddRequestToQueue(request);
            CrashManager.LogCrashlytics("Enqueueing message of type " + request.MessageType + ". result: " + res);
        }
        else
        {
            CrashManager.LogCrashlytics("Sending message of type " + request.MessageType);
            socket.Send(request.ToJson());
        }
    }

    /// <summary>
    /// Keeps at most one request per MessageType. If a request of that type is already waiting, the
    /// new one is dropped and false is returned, so the first one queued wins.
    /// </summary>
    private bool AddRequestToQueue(ServerRequestMessage request)
    {
        if (request == null) return false;

        lock (requestQueue)
        {
            foreach (ServerRequestMessage queuedRequest in requestQueue)
            {
                if (queuedRequest.MessageType == request.MessageType)
                {
                    Debug.Log("Will not enqueue request of type " + request.MessageType + ", as it is already enqueued.");
                    return false;
                }
            }
            requestQueue.Add(request);
            return true;
        }
    }

    private void RemoveRequestsOfType(ServerMessageType requestType)
    {
        // Walks backwards so RemoveAt does not shift the entries still to be visited.
        for (int i = requestQueue.Count - 1; i >= 0; i--)
        {
            ServerRequestMessage request = requestQueue[i];
            if (request != null)
            {
                if (request.MessageType == requestType)
                {
                    requestQueue.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Sends every queued request in order under the queue lock, then empties the queue. It does
    /// nothing while GetCommState is false.
    /// </summary>
    private void ProcessRequestQueue()
    {
        if (!GetCommState()) return;

        lock (requestQueue)
        {
            for (int i = 0; i < requestQueue.Count; i++)
            {
                ServerRequestMessage request = requestQueue[i];
                if (request != null)
                {
                    socket.Send(request.ToJson());
                }
            }
            requestQueue.Clear();
        }
    }
    
    public override void EstablishConnection()
    {
        // Only a dead socket with no connect in progress is replaced, so repeated calls while
        // connecting are ignored.
        if (!isSocketDead || isOpeningSocket) return;

        isOpeningSocket = true;

        string url = ServerSettings.GetWsUrl();
        
        socket = new WebSocket(url);
        Debug.Log("Attempting to connect at : " + url);
        // The handlers are attached before the connect starts, so an early open or error event
        // still reaches them.
        socket.OnMessage += OnMessageReceived;
        socket.OnClose += OnSocketClose;
        socket.OnOpen += OnSocketOpen;
        socket.OnError += OnSocketError;
        // The library's ConnectAsync starts through a delegate's BeginInvoke, which .NET doesn't run.
        System.Threading.Tasks.Task.Run(() => socket.Connect());
    }

    private void OnSocketOpen(object sender, EventArgs args)
    {
        Debug.Log("Server socket opened");
        // This method is called on a background thread. When we try to access Unity UI for sending login data, it throws an exception.
        try
        {
            UnityMainThreadDispatcher.Instance().Enqueue(OnSocketChange(true));
        }
        catch (Exception e)
        {
            Debug.LogError("Error enqueuing socket opening to the main thread! " + e.Message);
        }

        // These flags must be cleared before ProcessRequestQueue, because it returns at once while
        // isSocketDead is true and the queue would stay unsent.
        isOpeningSocket = false;
        isSocketDead = false;

        // send all queued requests to the server
        ProcessRequestQueue();
    }

    /// <summary>
    /// Event handler for websocket messages received.
    /// </summary>
    private void OnMessageReceived(System.Object sender, MessageEventArgs args)
    {
        try
        {
            UnityMainThreadDispatcher.Instance().Enqueue(AddResponseToProcessQueue(sender, args));
        }
        catch (Exception e)
        {
            Debug.LogError("Error enqueuing response handling to the main thread! " + e.Message);
        }
    }

    /// <summary>
    /// Runs MessageReceived in the first step of the coroutine, once the dispatcher starts it on
    /// the main thread.
    /// </summary>
    IEnumerator AddResponseToProcessQueue(object sender, MessageEventArgs args)
    {
        MessageReceived(sender, args);
        yield return null;
    }

    private void OnSocketClose(System.Object sender, CloseEventArgs args)
    {
        Debug.Log("On socket close event");
        
        // While the app is in the background, the closed-state notice is skipped, but the state
        // below is still reset.
        if (!GameStateManager.ApplicationSentToBackground)
        {
            try
            {
                UnityMainThreadDispatcher.Instance().Enqueue(OnSocketChange(false));
            }
            catch (Exception e)
            {
                Debug.LogError("Error enqueuing socket closing to the main thread! " + e.Message);
            }
        }
        isOpeningSocket = false;
        isSocketDead = true;
        socket = null;
        GameStateManager.Instance.IsLoggedIn = false;
    }

    private void OnSocketError(object sender, ErrorEventArgs args)
    {
        CrashManager.LogCrashlytics("Socket error: " + args.Message + ", " + args.Exception);
        
        CrashManager.LogException("Network", args.Message);
    }

    IEnumerator OnSocketChange(bool opened)
    {
        CommStateChanged(opened);
        yield return null;
    }

    /// <summary>
    /// Only asks the socket to close; the flags are reset by OnSocketClose or ResetConnection.
    /// </summary>
    public override void CloseConnection()
    {
        if (socket == null) return;
       
        socket.Close();
    }
    
    /// <summary>
    /// Parses the raw message text into a ServerResponseMessage and hands it to
    /// ServerResponseHandler through ResponseArrived.
    /// </summary>
    public void MessageReceived(System.Object sender,
        MessageEventArgs args)
    {
        ServerResponseMessage response = ServerResponseMessage.GetResponse(args.Data);
        ResponseArrived(response);
    }
    
    public override void ResponseArrived(ServerResponseMessage response)
    {
        ServerResponseHandler.Instance.HandleResponse(response);
    }

    public override void CommStateChanged(bool state)
    {
        ServerCommunicator.Instance.CommunicationChange(state);
    }

    private WebSocket socket;
    /// <summary>
    /// Locked in the add and flush paths, since the open handler flushes from a background thread.
    /// </summary>
    private List<ServerRequestMessage> requestQueue;
    private bool isOpeningSocket;
    /// <summary>
    /// Starts true so the first EstablishConnection proceeds.
    /// </summary>
    private bool isSocketDead = true;
}
