// SMS gateway stand-in: accepts the gateway request that clsUtilities.SendSMS makes and appends each message to a file (test/dev host only).
using System;
using System.IO;
using System.Net;
using System.Text;

// Arguments: the address to listen on and the file the messages go to.
string prefix = "http://" + (args.Length > 0 ? args[0] : "127.0.0.1:8090") + "/";
string logFile = args.Length > 1 ? args[1] : "sms.log";
HttpListener listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine("SMS stand-in listening on " + prefix + ", messages to " + logFile);
int messageId = 0;
while (true)
{
    HttpListenerContext context = listener.GetContext();
    string msisdn = context.Request.QueryString["msisdn"];
    string message = context.Request.QueryString["message"];
    string answer;
    if (context.Request.Url.AbsolutePath != "/sms" || string.IsNullOrEmpty(context.Request.QueryString["auth"])
        || string.IsNullOrEmpty(msisdn) || message == null)
    {
        context.Response.StatusCode = 400;
        answer = "{\"status\":\"error\",\"message\":\"auth, msisdn and message are required\"}";
    }
    else
    {
        messageId++;
        File.AppendAllText(logFile, msisdn + " " + message + "\n");
        answer = "{\"status\":\"success\",\"msisdn\":\"" + msisdn + "\",\"msgid\":\"" + messageId + "\"}";
    }
    byte[] body = Encoding.UTF8.GetBytes(answer);
    context.Response.ContentType = "application/json";
    context.Response.OutputStream.Write(body, 0, body.Length);
    context.Response.Close();
}
