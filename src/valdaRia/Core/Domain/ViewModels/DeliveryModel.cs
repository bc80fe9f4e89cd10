/*
 * Nested view models for a delivery. The top level holds the request id and template token, then
 * each document's header. A header carries the exchanged document's id and creation time, plus
 * each trade party's name and tax id scheme id. Every value is a string, including
 * CreationDateTime, so no date parsing happens in these types.
 */
namespace valdaRia.Core.Domain.ViewModels
{
    /// <summary>
    /// A document request delivered to a buyer: where to deliver it and the documents' headers.
    /// </summary>
    public class DeliveryModel
    {
        public DeliveryInfoModel DeliveryInfo { get; set; }
        public List<DeliveryDocumentModel> Documents { get; set; }
    }

    public class DeliveryInfoModel
    {
        public string JobTaskRequestId { get; set; }
        public string TemplateToken { get; set; }
    }

    public class DeliveryDocumentModel
    {
        public DocumentHeaderModel Header { get; set; }
    }

    public class DocumentHeaderModel
    {
        public ExchangedDocumentModel ExchangedDocument { get; set; }
        public TradePartyModel SellerTradeParty { get; set; }
        public TradePartyModel BuyerTradeParty { get; set; }
    }

    public class ExchangedDocumentModel
    {
        public string Id { get; set; }
        public string CreationDateTime { get; set; }
    }

    public class TradePartyModel
    {
        public string Name { get; set; }
        public string TaxIdSchemeId { get; set; }
    }
}
