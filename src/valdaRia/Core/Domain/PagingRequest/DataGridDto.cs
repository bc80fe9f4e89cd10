/*
 * Generic paging grid type that declares no members.
 */
namespace valdaRia.Core.Domain.PagingRequest
{
    public class DataGridDto<T>
    {
    }
}
