/*
 * Request to resend an EDoc, carrying the email address and an optional reason.
 */
using System.ComponentModel.DataAnnotations;

namespace valdaRia.Delivery.Domain.ViewModels;

public class EDocResendRequestViewModel
{
    public string? EmailAddress { get; set; }

    public string? Reason { get; set; }
}
