namespace valdaRia.Delivery.Domain
{
    /// <summary>
    /// Tags that group the log events of one kind of delivery.
    /// </summary>
    public static class LogTagGroup
    {
        public const string LineDelivery = "LineDelivery";
    }
}
