/*
 * Data model for an email template. It holds the version, name, content, logo, attachment path,
 * subject, sender, reply-to and BCC addresses, profile name, type, owning customer and
 * modification audit. It also carries flags for enabling, comma handling and inline images, plus a
 * language and an attempt limit.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class Template
{
    public int TemplateId { get; set; }
    /// <summary>
    /// TemplateVersionNo is a decimal, so a version such as 1.5 is held exactly.
    /// </summary>
    public decimal TemplateVersionNo { get; set; }
    public string TemplateName { get; set; }
    public string TemplateContent { get; set; }
    public string? TemplateLogoFile { get; set; }
    public string TemplateAttachedPath { get; set; }
    public string TemplateSubject { get; set; }
    public string? TemplateSender { get; set; }
    public string ProfileName { get; set; }
    public int? TemplateTypeId { get; set; }
    public string TemplateReplyTo { get; set; }
    public string CustomerCode { get; set; }
    public DateTime DateModified { get; set; }
    public string ModifiedByUsername { get; set; }
    public bool IsTks { get; set; }
    public bool? IsEnable { get; set; }
    public bool IsAllowComma { get; set; }
    public string? BccTo { get; set; }
    public string? Language { get; set; }
    public bool? IsUseInlineImage { get; set; }
    public int? LimitMaxAttemps { get; set; }
}
