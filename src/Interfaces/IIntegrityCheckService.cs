/*
 * Declares one async DocOne integrity verification that returns no value.
 */
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces;

public interface IIntegrityCheckService
{
    Task VerifyDocOneIntegrityAsync();
}
