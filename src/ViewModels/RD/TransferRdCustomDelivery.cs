/*
 * Date range, from DateStart to DateEnd, for an RD custom delivery transfer.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace valdaRia.Delivery.Domain.ViewModels.RD
{
    public class TransferRDCustomDelivery
    {
        public DateTime DateStart { get; set; }
        public DateTime DateEnd { get; set; }
    }
}
