using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Domain.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces;

/// <summary>
/// Repository for SMS report rows. It is IDisposable, so the owner must dispose it.
/// </summary>
public interface IEDocSmsReportRepository : IRepository<EDocSmsreport>, IDisposable
{
    /// <summary>
    /// Returns the reports that are not yet complete.
    /// </summary>
    Task<List<EDocSmsreport>> GetReportIncomplete();
}
