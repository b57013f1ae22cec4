/*
 * Declares the asynchronous calls the app makes to its backend. They cover zone-scoped catalog
 * lookups and keyword filters, client registration and login, addresses, notifications, settings,
 * deliveries with status changes and ratings, coupons, coverage and availability checks, and
 * Facebook profile lookup. Each call resolves to a typed response object. UserViewModel checks
 * HttpResponse.IsSuccessStatusCode on that object before it reads the payload.
 */
using SyraLix.Logic.Enumerations;
using SyraLix.Logic.Models;
using SyraLix.Logic.Models.Responses;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraLix.Logic.Contracts
{
    public interface IApiService
    {
        Task<CatalogResponse> GetSubcategories();

        Task<CatalogResponse> GetCategoriesCatalog(string zoneId);

        Task<CatalogResponse> GetSubcategoriesCatalog(string categoryId, string zoneId);

        Task<CatalogResponse> GetSubcategoryCatalog(string subcategoryId, string zoneId);

        Task<CatalogResponse> FilterCategoriesCatalog(string keyword, string zoneId);

        Task<CatalogResponse> FilterSubcategoriesCatalog(string categoryId, string keyword, string zoneId);

        Task<CatalogResponse> FilterSubcategoryCatalog(string categoryId, string keyword, string zoneId);

        Task<ClientResponse> RegisterClient(Client client);

        /// <summary>
        /// Declared as ResponseBase. After a successful call, UserViewModel casts the result to
        /// TokenResponse to read the access token.
        /// </summary>
        Task<ResponseBase> Login(string email, string password);

        Task<AddressResponse> AddAddress(Address address);

        Task<AddressResponse> GetAddresses(string clientId);

        Task<ResponseBase> DeleteAddress(string id);

        Task<NotificationsResponse> GetNotifications(string id);

        Task<ResponseBase> RecoverPassword(string email);

        /// <summary>
        /// Also declared as ResponseBase. UserViewModel casts a successful result to
        /// ClientResponse, where a null Client means no account is linked to that id.
        /// </summary>
        Task<ResponseBase> GetUserByOpenId(string openId);

        Task<NotificationsResponse> GetNotifications();

        Task<SettingsResponse> GetSettings();

        Task<DeliveryTimeResponse> GetDeliveryTimes();

        Task<DeliveryResponse> PostDelivery(Delivery delivery);

        Task<DeliveryResponse> GetDeliveries(string id);

        Task<DeliveryResponse> GetDeliveryDetail(string id);

        Task<PromotionResponse> GetCoupon(string word);

        Task<ResponseBase> ChangeDeliveryStatus(string id, DeliveryStatus newStatus);

        Task<RatingResponse> RateOrder(List<Rating> ratings, string id);

        Task<SupplierResponse> ValidateCoverage(double latitude, double longitude);

        Task<ServiceAvailabilityResponse> GetServiceAvailability(double subtotal, DateTime datetime);

        Task<FacebookUserResponse> GetFacebookUserInfo(string token);

        Task<ProductResponse> GetCheckFavoriteProduct(string productId, string zoneId);
    }
}
