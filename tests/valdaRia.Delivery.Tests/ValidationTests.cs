/*
 * Checks the command and format validators on their own, with no host; each theory row pairs an
 * input with whether the validator accepts it.
 */
using valdaRia.Delivery.Domain.Commands.EDocs;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.Validations.Emails;
using valdaRia.Delivery.Domain.Validations.Sms;
using valdaRia.Delivery.Domain.ViewModels;
using Xunit;

namespace valdaRia.Delivery.Tests;

public class ValidationTests
{
    [Theory]
    [InlineData("2024-03-05T00:00:00", true)]
    [InlineData("2024-03-05T08:30:00", false)]
    [InlineData("0001-01-01T00:00:00", false)]
    public void CreateEDocTask_needs_a_cycle_at_midnight(string cycle, bool valid)
    {
        // A cycle must be a date at midnight; DateTime.MinValue is rejected too, even though its
        // time is midnight.
        Assert.Equal(valid, new CreateEDocTaskCommand("C01", "P01", "T1", DateTime.Parse(cycle), DeliveryType.Email).IsValid());
    }

    [Theory]
    [InlineData(DeliveryType.Email, "a@x.example", null, true)]
    [InlineData(DeliveryType.Email, null, "0812345678", false)]
    [InlineData(DeliveryType.Sms, null, "0812345678", true)]
    [InlineData(DeliveryType.Sms, "a@x.example", null, false)]
    public void AddEDocTaskDetail_checks_the_details_by_delivery_type(DeliveryType type, string email, string telephone, bool valid)
    {
        var detail = new EDocTaskDetailViewModel { AccountNo = "A1", DocumentNo = "D1", AccountName = "Buyer", EmailAddress1 = email, TelephoneNumber = telephone };

        // Email type needs an email address and SMS type a telephone number. A second argument of
        // 0 is rejected for every type.
        Assert.Equal(valid, new AddEDocTaskDetailCommand("JO1", 1, type, [detail]).IsValid());
        Assert.False(new AddEDocTaskDetailCommand("JO1", 0, type, [detail]).IsValid());
    }

    [Theory]
    [InlineData("0812345678", true)]
    [InlineData("081-234-5678", true)]
    [InlineData("812345678", false)]
    [InlineData("08123", false)]
    public void Sms_numbers_start_with_0_and_have_ten_digits(string number, bool valid)
    {
        // Dashes are allowed; the digits must start with 0 and number ten.
        Assert.Equal(valid, SmsFormatValidation.Validate(number));
    }

    [Theory]
    [InlineData("buyer.one@mail.example", true)]
    [InlineData("buyer@localhost", false)]
    [InlineData("@mail.example", false)]
    public void Email_addresses_need_a_domain_with_a_dot(string address, bool valid)
    {
        // Both a local part and a domain containing a dot are required.
        Assert.Equal(valid, EmailFormatValidation.Validate(address));
    }
}
