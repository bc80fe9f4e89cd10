/*
 * Applies a user update event. It updates the user's name, picture and modified time, or creates
 * the user from the event data when none exists, and then saves. After that, except at access
 * level 99, it gives the user an active authorization for every product of their company that they
 * do not already hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EventBus.Abstractions;
using valdaRia.Delivery.Domain.IntegrationEvents;
using AutoMapper;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;
using ZonedDateTime;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers;

public class UpdateUserEventHandler(
        IUserRepository userRepository,
        IUserAuthorizationRepository userAuthorizationRepository,
        IProductRepository productRepository,
        IMapper mapper)
    : IIntegrationEventHandler<UpdateUserEvent>
{
    private readonly IUserRepository userRepository = userRepository;
    private readonly IUserAuthorizationRepository userAuthorizationRepository = userAuthorizationRepository;
    private readonly IProductRepository productRepository = productRepository;
    private readonly IMapper mapper = mapper;
    public async Task Handle(UpdateUserEvent @event)
    {
        valdaRia.Delivery.Domain.ViewModels.UserDto userData = @event.User;

        User user = await userRepository.GetByIdAsync(userData.UserId);
        if (user != null)
        {
            user.DisplayName = userData.FullName;
            user.PictureUrl = userData.PictureUrl;
            user.DateModified = ZonedDateTimeHelper.Now;
            userRepository.Update(user);
        }
        else
        {
            var newUser = mapper.Map<User>(userData);
            newUser.IsActive = true;
            newUser.DateCreated = ZonedDateTimeHelper.Now;
            // A new user is recorded as created by itself.
            newUser.CreatedBy = userData.UserId;
            userRepository.Add(newUser);
        }

        // Saved before the authorization steps, so the user change persists even when those steps
        // return early.
        await userRepository.SaveChangesAsync();

        // Ignore authorization for admin user
        if (userData.AccessLevel == 99)
        {
            return;
        }

        var companyProducts = await productRepository.GetProductByCompany(userData.CompanyCode);
        // A company with no products adds no authorizations.
        if (companyProducts.Count == 0)
        {
            return;
        }

        var existingAuth = await userAuthorizationRepository.GetByUserId(userData.UserId);
        // A null result is treated as holding no authorizations.
        HashSet<string> existingProductCodes = existingAuth?.Select(it => it.ProductCode).ToHashSet() ?? [];

        // Deferred: it is evaluated again by Any and by the Select below.
        var productsToAdd = companyProducts.Where(product => !existingProductCodes.Contains(product.ProductCode));

        if (productsToAdd.Any())
        {
            IEnumerable<UserAuthorization> newAuthorizations = productsToAdd.Select(product => new UserAuthorization()
            {
                UserId = userData.UserId,
                ProductCode = product.ProductCode,
                SectionName = product.ProductName,
                IsActive = true,
                DateCreated = ZonedDateTimeHelper.Now,
                CreatedBy = "valdaRia System"
            }).GroupBy(it => new { it.UserId, it.ProductCode }).Select(g => g.First());

            userAuthorizationRepository.AddRange(newAuthorizations);
            await userAuthorizationRepository.SaveChangesAsync();
        }
    }
}
