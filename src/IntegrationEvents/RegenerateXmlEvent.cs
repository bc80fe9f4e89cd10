/*
 * A bus message naming the e-tax and document numbers whose XML the handler asks the job task
 * service to regenerate.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents
{
    public class RegenerateXmlEvent : IntegrationEvent
    {
        public string EtaxNo { get; set; }
        public string DocumentNo { get; set; }

        public RegenerateXmlEvent(string etaxNo, string documentNo)
        {
            EtaxNo = etaxNo;
            DocumentNo = documentNo;
        }
    }
}
