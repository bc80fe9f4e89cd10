// Stand-in for the SmsMkt SMS gateway: takes messages (kept as files under data/sms, each with a
// new transaction id) and charges the credits a message of that length takes.
using System.Text.Json;

namespace Gateways;

public class SmsMktEndpoints : IGatewayEndpoints
{
    private record SmsMessage(string Message, string Phone, string Sender);

    public void Map(WebApplication app, string dataFolder)
    {
        var folder = Directory.CreateDirectory(Path.Combine(dataFolder, "sms")).FullName;

        app.MapPost("/sms/api/send-message", async (HttpRequest request) =>
        {
            if (string.IsNullOrEmpty(request.Headers["api_key"]) || string.IsNullOrEmpty(request.Headers["secret_key"]))
            {
                return Results.Unauthorized();
            }
            var sms = await request.ReadFromJsonAsync<SmsMessage>();
            if (string.IsNullOrEmpty(sms?.Message) || string.IsNullOrEmpty(sms.Phone))
            {
                return Results.BadRequest();
            }
            // Thai text goes as UCS-2 (70 characters, 67 a part when split), other text as GSM
            // (160, 153 a part).
            var thai = sms.Message.Any(c => c > 127);
            var (single, part) = thai ? (70, 67) : (160, 153);
            var credit = sms.Message.Length <= single ? 1 : (sms.Message.Length + part - 1) / part;
            var transactionId = Guid.NewGuid().ToString("N");
            await File.WriteAllTextAsync(Path.Combine(folder, transactionId + ".json"), JsonSerializer.Serialize(new { TransactionId = transactionId, sms.Phone, sms.Sender, sms.Message, Credit = credit }));
            return Results.Json(new
            {
                code = 0,
                detail = "OK",
                isSuccess = true,
                result = new { transaction_id = transactionId, usedCredit = credit, sumPhone = 1, language = thai ? "T" : "E" }
            });
        });
    }
}
