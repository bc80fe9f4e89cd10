// Stand-in for the RD (Revenue Department) ebXML gateway: keeps each uploaded XML file with its form
// fields under data/rd and answers with a message id.
using System.Text.Json;

namespace Gateways;

public class RdGatewayEndpoints : IGatewayEndpoints
{
    private static readonly string[] Fields = ["type", "taxId", "documentNo", "conversationId"];

    public void Map(WebApplication app, string dataFolder)
    {
        var folder = Directory.CreateDirectory(Path.Combine(dataFolder, "rd")).FullName;

        app.MapPost("/rd/upload", async (HttpRequest request) =>
        {
            var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
            var file = form?.Files["file"];
            if (file == null || Fields.Any(f => string.IsNullOrEmpty(form[f])))
            {
                return Results.BadRequest(new { Status = "FAIL", Message = "file, type, taxId, documentNo and conversationId are required" });
            }
            var messageId = Guid.NewGuid().ToString("N");
            await using (var stream = File.Create(Path.Combine(folder, messageId + ".xml")))
            {
                await file.CopyToAsync(stream);
            }
            var fields = Fields.ToDictionary(f => f, f => form[f].ToString());
            fields["fileName"] = file.FileName;
            await File.WriteAllTextAsync(Path.Combine(folder, messageId + ".json"), JsonSerializer.Serialize(fields));
            return Results.Json(new { Status = "SUCCESS", MessageId = messageId, ConversationId = fields["conversationId"] });
        });
    }
}
