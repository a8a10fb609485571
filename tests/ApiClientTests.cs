/*
 * Tests ApiClient against a throwaway local HTTP server that answers a single request. Each test
 * starts the server, makes one call and awaits the server task, so the captured header and body
 * are complete. It then checks both what was sent and what the client returned.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using RenneVan;
using Xunit;

public class ApiClientTests
{
    // Answers one request with the given status and body, and keeps what it received.
    private class OneShotServer
    {
        public string Address;
        public string Authorization;
        public string Body;
        public Task Done;

        public OneShotServer(int status, string reply)
        {
            // Binding a TcpListener to port 0 makes the system pick a free port. Stopping it
            // releases that port for HttpListener, which needs a concrete prefix to listen on.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(Address);
            listener.Start();
            // The request is handled on a worker thread because GetContext blocks. Done completes
            // only after the response is closed and the listener stopped, so Authorization and
            // Body are read only after awaiting it.
            Done = Task.Run(() =>
            {
                var context = listener.GetContext();
                Authorization = context.Request.Headers["Authorization"];
                using (var reader = new StreamReader(context.Request.InputStream))
                    Body = reader.ReadToEnd();
                context.Response.StatusCode = status;
                byte[] data = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
                listener.Stop();
            });
        }
    }

    [Fact]
    public async Task GetSendsBearerTokenAndReturnsBody()
    {
        var server = new OneShotServer(200, "pong");
        var result = await new ApiClient().Get(server.Address, "ping", "tok123");
        await server.Done;
        Assert.Equal("Bearer tok123", server.Authorization);
        Assert.Equal(200, result.code);
        Assert.Equal("pong", result.content);
    }

    [Fact]
    public async Task PostSendsJsonBody()
    {
        var server = new OneShotServer(201, "{\"id\":7}");
        var result = await new ApiClient().Post(server.Address, "items", "tok", new { name = "a", size = 2 });
        await server.Done;
        Assert.Equal("Bearer tok", server.Authorization);
        // The client must send compact JSON with the anonymous object's properties in declaration
        // order, because the body is compared character for character.
        Assert.Equal("{\"name\":\"a\",\"size\":2}", server.Body);
        Assert.Equal(201, result.code);
        Assert.Equal("{\"id\":7}", result.content);
    }

    [Fact]
    public async Task ErrorStatusComesBackWithCodeAndMessage()
    {
        var server = new OneShotServer(404, "missing");
        var result = await new ApiClient().Get(server.Address, "nothing", "tok");
        await server.Done;
        Assert.Equal(404, result.code);
        // An error status does not throw. The client returns the code together with a message that
        // contains the status number.
        Assert.Contains("404", result.content);
    }

    [Fact]
    public async Task OtherMethodGivesNull()
    {
        // The client returns null for PUT and for lowercase get, so method names are matched
        // exactly. The unused port 1 is never expected to answer.
        Assert.Null(await new ApiClient().MakeRequest("http://127.0.0.1:1/", "x", "PUT", "tok"));
        Assert.Null(await new ApiClient().MakeRequest("http://127.0.0.1:1/", "x", "get", "tok"));
    }
}
