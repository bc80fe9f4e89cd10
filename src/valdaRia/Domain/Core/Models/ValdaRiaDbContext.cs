using Microsoft.EntityFrameworkCore;
using valdaRia.Delivery.Domain.Models.DocSign;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Domain.Core.Events;

namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// The service's one database: the main tables and the "Tone" (eDoc and DocOne) tables.
    /// </summary>
    public class ValdaRiaDbContext : DbContext
    {
        public ValdaRiaDbContext(DbContextOptions<ValdaRiaDbContext> options) : base(options)
        {
        }

        public DbSet<Company> Companies { get; set; }
        public DbSet<CompanyCustomOption> CompanyCustomOptions { get; set; }
        public DbSet<CompanyDocumentMapping> CompanyDocumentMappings { get; set; }
        public DbSet<CompanyProfile> CompanyProfiles { get; set; }
        public DbSet<Product> Products { get; set; }
        public DbSet<JobTask> JobTasks { get; set; }
        public DbSet<JobTaskDetail> JobTaskDetails { get; set; }
        public DbSet<Document> Documents { get; set; }
        public DbSet<TraderRegistration> TraderRegistrations { get; set; }
        public DbSet<CpaSetting> CpaSettings { get; set; }
        public DbSet<ResendRequest> ResendRequests { get; set; }
        public DbSet<EmailDeliveryReport> EmailDeliveryReports { get; set; }
        public DbSet<SmsDeliveryReport> SmsDeliveryReports { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<UserAuthorization> UserAuthorizations { get; set; }
        public DbSet<TemplateToken> TemplateTokens { get; set; }
        public DbSet<JobTaskRequest> JobTaskRequests { get; set; }
        public DbSet<StoredEvent> StoredEvents { get; set; }

        public DbSet<EDocTask> EDocTasks { get; set; }
        public DbSet<EDocTaskDetail> EDocTaskDetails { get; set; }
        public DbSet<EDocTaskDetailOption> EDocTaskDetailOptions { get; set; }
        public DbSet<EDocResendRequest> EDocResendRequests { get; set; }
        public DbSet<EDocSmsreport> EDocSmsreports { get; set; }
        public DbSet<Template> Templates { get; set; }
        public DbSet<SmsSender> SmsSenders { get; set; }
        public DbSet<DocOneFile> DocOneFiles { get; set; }
        public DbSet<DocOneApisKey> DocOneApisKeys { get; set; }
        public DbSet<DocOneAccessLog> DocOneAccessLogs { get; set; }
        public DbSet<WebhookSetting> WebhookSettings { get; set; }
        public DbSet<WebhookSettingEvent> WebhookSettingEvents { get; set; }
        public DbSet<JobTaskDetailHistory> JobTaskDetailHistories { get; set; }
        public DbSet<Certificate> Certificates { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Company>().HasKey(x => x.CompanyCode);
            modelBuilder.Entity<Product>().HasKey(x => new { x.CompanyCode, x.ProductCode, x.TemplateNo });
            modelBuilder.Entity<JobTask>().HasKey(x => x.EtaxNo);
            modelBuilder.Entity<JobTaskDetail>().HasKey(x => new { x.EtaxNo, x.DocumentNo });
            modelBuilder.Entity<Document>().HasKey(x => x.DocumentType);
            modelBuilder.Entity<User>().HasKey(x => x.UserId);
            modelBuilder.Entity<TemplateToken>().HasKey(x => x.Token);
            modelBuilder.Entity<StoredEvent>().HasKey(x => x.Id);

            modelBuilder.Entity<EDocTask>().HasKey(x => x.JobOrderNo);
            modelBuilder.Entity<EDocTask>().HasIndex(x => new { x.CustomerCode, x.ProductCode, x.Cycle }).IsUnique();
            modelBuilder.Entity<EDocTaskDetail>(e =>
            {
                e.HasKey(x => new { x.JobOrderNo, x.AccountNo, x.DocumentNo });
                e.HasOne(x => x.JobOrderNoNavigation).WithMany(x => x.EDocTaskDetails).HasForeignKey(x => x.JobOrderNo);
            });
            modelBuilder.Entity<EDocTaskDetailOption>(e =>
            {
                e.HasKey(x => new { x.JobOrderNo, x.AccountNo, x.DocumentNo, x.OptionNo });
                e.HasOne(x => x.EDocTaskDetail).WithMany(x => x.EDocTaskDetailOptions).HasForeignKey(x => new { x.JobOrderNo, x.AccountNo, x.DocumentNo });
            });
            modelBuilder.Entity<EDocResendRequest>(e =>
            {
                e.HasKey(x => x.RequestId);
                e.HasOne(x => x.EDocTaskDetail).WithMany(x => x.EDocResendRequests).HasForeignKey(x => new { x.JobOrderNo, x.AccountNo, x.DocumentNo });
            });
            modelBuilder.Entity<EDocSmsreport>(e =>
            {
                e.Property<int>("Id");
                e.HasKey("Id");
            });
            modelBuilder.Entity<Template>().HasKey(x => x.TemplateId);
            modelBuilder.Entity<SmsSender>().HasKey(x => x.SenderId);
            modelBuilder.Entity<DocOneFile>().HasKey(x => x.DocId);
            modelBuilder.Entity<DocOneApisKey>().HasKey(x => x.ApiId);
            modelBuilder.Entity<DocOneAccessLog>(e =>
            {
                e.Property<int>("Id");
                e.HasKey("Id");
            });
        }
    }
}
