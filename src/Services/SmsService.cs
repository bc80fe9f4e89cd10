/*
 * Sends one SMS for an eDoc job and records the attempt. The report is filled before sending,
 * completed from the gateway's answer and then saved through InsertSmsReport. The method returns
 * whether the gateway reported success, and the answer also sets the report's detail, transaction
 * id and used credit.
 */
using System.Text;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.Models.SmsMkt;
using valdaRia.Delivery.Domain.Models.TOne;
using ZonedDateTime;

namespace valdaRia.Delivery.Domain.Services;

/// <summary>
/// SMS through the SmsMkt gateway: POST {ApiEndpoint}/api/send-message with the api_key and
/// secret_key headers. Every attempt is stored as an eDoc SMS report; a number flagged invalid is
/// stored as failed and not sent.
/// </summary>
public class SmsService(IHttpClientFactory httpClientFactory, IOptionsSnapshot<SmsMktSettings> smsMktOptions, IETaxGoToneService valdaRiaToneService) : ISmsService
{
    public async Task<bool> SendMessage(bool isValidTelNo, string jobOrderNo, string documentNo, string conversationId, string telephoneNumber, string senderName, string message)
    {
        // The report is built first with IsSuccess false, so a number flagged invalid is still
        // recorded as a failed attempt; the conversation id goes into AccountNo.
        var report = new EDocSmsreport
        {
            JobOrderNo = jobOrderNo,
            AccountNo = conversationId,
            DocumentNo = documentNo,
            DateSent = ZonedDateTimeHelper.Now,
            TelNo = telephoneNumber,
            IsSuccess = false,
            IsSentByAuto = true,
            SentBy = "valdaRiaSystem",
            SmsContent = message
        };
        if (isValidTelNo)
        {
            var settings = smsMktOptions.Value;
            var body = new SmsMktSendMessage { Message = message, Phone = telephoneNumber, Sender = senderName };
            using var request = new HttpRequestMessage(HttpMethod.Post, $"{settings.ApiEndpoint}/{SmsMktSendMessage.SendMessageEndpoint}")
            {
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
            request.Headers.Add("api_key", settings.ApiKey);
            request.Headers.Add("secret_key", settings.ApiSecret);

            using var response = await httpClientFactory.CreateClient().SendAsync(request);
            // A non-success status throws here, before any report is saved, so such an attempt
            // leaves no report.
            response.EnsureSuccessStatusCode();
            var result = JsonConvert.DeserializeObject<SmsMktResponse<SmsMktSendMessageResponse>>(await response.Content.ReadAsStringAsync());
            report.IsSuccess = result.IsSuccess;
            report.Result = result.Detail;
            report.TransactionId = result.Result?.TransactionId;
            // When the answer has no Result, the credit is zero and the transaction id stays null.
            report.Credit = result.Result?.UsedCredit ?? 0;
        }
        await valdaRiaToneService.InsertSmsReport(report);
        // A null IsSuccess from the gateway counts as a failure.
        return report.IsSuccess == true;
    }

    public Task<int> UpdateSmsResult() => throw new NotSupportedException();
}
