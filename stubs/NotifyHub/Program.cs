// Stand-in scan gateway: the vendor's web service that passes the phone's scans on to the PC.
// Written from MobileScan's calls (SignalRSender): hub /notifyhub with JoinGroup/LeaveGroup,
// messages arrive as ReceiveMessage(string). POST /send/{group} plays the phone's part: its
// body text is sent to that group unchanged.
using Microsoft.AspNetCore.SignalR;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
var app = builder.Build();

app.MapHub<NotifyHub>("/notifyhub");
app.MapPost("/send/{group}", async (string group, HttpRequest request, IHubContext<NotifyHub> hub) =>
{
    using var reader = new StreamReader(request.Body);
    var message = await reader.ReadToEndAsync();
    await hub.Clients.Group(group).SendAsync("ReceiveMessage", message);
    return Results.Ok();
});

app.Run();

public class NotifyHub : Hub
{
    public Task JoinGroup(string group)
    {
        return Groups.AddToGroupAsync(Context.ConnectionId, group);
    }

    public Task LeaveGroup(string group)
    {
        return Groups.RemoveFromGroupAsync(Context.ConnectionId, group);
    }
}
