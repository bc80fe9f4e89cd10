/*
 * Validator for ProcessDeliveryResendRequestCommand, created anew on each IsValid call of that
 * command.
 */
using valdaRia.Delivery.Domain.Commands.Delivery;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.Delivery;

public class ProcessDeliveryResendRequestValidator : AbstractValidator<ProcessDeliveryResendRequestCommand>
{
}
