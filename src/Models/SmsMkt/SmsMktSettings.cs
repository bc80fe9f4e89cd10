/*
 * Connection settings for the SMS service: the base endpoint, the API key and the secret.
 */
namespace valdaRia.Delivery.Domain.Models.SmsMkt;

public class SmsMktSettings
{
    public string ApiEndpoint { get; set; }
    public string ApiKey { get; set; }
    public string ApiSecret { get; set; }
}
