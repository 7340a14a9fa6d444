/*
 * Sends each server request to the connection address as a JSON body over HTTP and passes the
 * parsed reply to the shared response handler. SendRequest only queues the SMessage coroutine on
 * the main-thread dispatcher. The coroutine serializes the request and attaches a session cookie,
 * built once in the constructor from the device id. It then waits for the WWW transfer, logs any
 * error, and turns any returned text into a ServerResponseMessage for ResponseArrived. The
 * connection lifecycle methods do no work, and GetCommState always reports true.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// http Header형태로 만들어 http형태로 데이터를 주고받는다.
/// </summary>
public class HttpCommMethod : BaseServerCommMethod
{

    private string sessionCookie;

    public HttpCommMethod(string connIp, string name)
        : base(connIp, name)
    {
        // The cookie is fixed for the lifetime of this object, so every request from it carries
        // the same session id.
        sessionCookie = string.Format("sessionid={0}", ServerSettings.GetDeviceId());
    }

    public override void CommStateChanged(bool state)
    {

    }

    public override void EstablishConnection()
    {
        CommStateChanged(true);
    }

    public override void ResetConnection()
    {
    }

    public override void CloseConnection()
    {
    }

    public override void ResponseArrived(ServerResponseMessage response)
    {
        ServerResponseHandler.Instance.HandleResponse(response);
    }

    /// <summary>
    /// http서버와의 통신을 진행한다.
    /// </summary>
    /// <param name="request">요청 정보</param>
    public override void SendRequest(ServerRequestMessage request)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(SMessage(request));
    }

    IEnumerator SMessage(ServerRequestMessage request)
    {
        // In testing or in the editor the coroutine waits one frame and then carries on, so the
        // request is still sent.
        if(HossimSettings.IsTesting || Application.isEditor)
        {
            yield return null;
        }
            

        string jsonData = request.ToJson();


        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        byte[] data = Encoding.UTF8.GetBytes(jsonData);

        //server URL의 마지막에 /가 없어야 한다.
        headers.Add("cookie", sessionCookie);
        string serverUrl = connIp;
        WWW www = new WWW(serverUrl,data,headers);

        //서버와 응답이 올 때까지 기다린다.
        yield return www;

        if (www.error != null)
        {
            Debug.LogError(www.error);
            CrashManager.LogCrashlytics(www.error);
        }
           

        // An error does not stop this step, so a failed request whose text is not null is still
        // parsed and handled.
        if (www.text != null)
        {
            ServerResponseMessage response = ServerResponseMessage.GetResponse(www.text);
            ResponseArrived(response);
        }

    }

    public override bool GetCommState()
    {
        return true;
    }

}
