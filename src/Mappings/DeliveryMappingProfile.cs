/*
 * Holds the AutoMapper maps the delivery handlers use; AddAutoMapper in Program finds this profile
 * by scanning the assembly.
 */
using AutoMapper;
using Newtonsoft.Json;
using valdaRia.Core.Domain.ViewModels;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.Mappings
{
    /// <summary>
    /// The maps the delivery handlers call.
    /// </summary>
    public class DeliveryMappingProfile : Profile
    {
        public DeliveryMappingProfile()
        {
            CreateMap<JobTaskDetail, EDocTaskDetailViewModel>()
                .ForMember(d => d.AccountNo, o => o.MapFrom(s => s.BuyerNo ?? s.BuyerTaxNo))
                .ForMember(d => d.AccountName, o => o.MapFrom(s => s.BuyerName))
                .ForMember(d => d.TelephoneNumber, o => o.MapFrom(s => s.SmstelNo))
                .ForMember(d => d.FileName, o => o.MapFrom(s => Path.GetFileName(s.Pdfpath)))
                .ForMember(d => d.Custom, o => o.MapFrom(s => s.Custom == null ? null : JsonConvert.DeserializeObject<HCustom>(s.Custom)))
                .ForMember(d => d.Attachments, o => o.Ignore());
            // The navigation collections are ignored, so this map leaves them at their defaults.
            CreateMap<EDocTaskDetailViewModel, EDocTaskDetail>()
                .ForMember(d => d.EDocTaskDetailOptions, o => o.Ignore())
                .ForMember(d => d.EDocResendRequests, o => o.Ignore());
            CreateMap<EDocTaskDetailViewModel, EDocTaskDetailOption>()
                .ForMember(d => d.EDocTaskDetail, o => o.Ignore());
            CreateMap<JobTaskDetail, JobTaskDetailForRdDelivery>();
            CreateMap<UserDto, User>()
                .ForMember(d => d.DisplayName, o => o.MapFrom(s => s.FullName));
        }
    }
}
