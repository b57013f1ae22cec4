// Stand-in for the shop's REST backend (stubs/Backend): the records it keeps and the seed file's shape.
using System.Text.Json.Serialization;

namespace SyraLix.Backend;

public enum DeliveryStatus { Pending = 1, InProgress = 2, Cancelled = 3, Delivered = 4 }

public class ApiError : Exception
{
    public ApiError(int status, int code, string description) : base(description)
    {
        Status = status;
        Code = code;
    }

    public int Status { get; }
    public int Code { get; }
}

public static class Codes
{
    public const int EmailInUse = 1, WrongLogin = 2, NotFound = 3, BadRequest = 4, Unauthorized = 5,
        AddressInUse = 6, Coupon = 7, Status = 8, Rating = 9, Coverage = 10, WrongClient = 11;
}

public class Entity
{
    public string Id { get; set; } = "";
    public DateTime? CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public bool Deleted { get; set; }
}

public class Category : Entity
{
    public string Name { get; set; } = "";
    public string? ImageUrl { get; set; }
    public string? ThumbnailUrl { get; set; }
    public string? ParentId { get; set; }
}

public class Product : Entity
{
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public string? Image { get; set; }
    public double Quantity { get; set; }
    public string UnitMeasure { get; set; } = "";
    public string PriceId { get; set; } = "";
    public decimal Price { get; set; }
    public string SubcategoryId { get; set; } = "";
    public List<string> ZoneIds { get; set; } = new();
}

public class Supplier : Entity
{
    public string Name { get; set; } = "";
    public string ZoneId { get; set; } = "";
    /// <summary>Corners of the covered area as [latitude, longitude] pairs, in order.</summary>
    public List<double[]> Area { get; set; } = new();
}

public class Client : Entity
{
    public string? Name { get; set; }
    public string? Email { get; set; }
    public string? Password { get; set; }
    public string? PhoneNumber { get; set; }
    public int Gender { get; set; }
    public DateTime? BirthDate { get; set; }
    public string? OpenId { get; set; }
    public string? SupplierId { get; set; }
}

public class Address : Entity
{
    public string? MainAddress { get; set; }
    public string? LandMark { get; set; }
    public string? Notes { get; set; }
    public string? PhoneNumber { get; set; }
    public string? Type { get; set; }
    public string? ContactName { get; set; }
    public string? ClientId { get; set; }
    public string? ZoneId { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}

public class Employee : Entity
{
    public string Name { get; set; } = "";
    public string? PhoneNumber { get; set; }
    public string? Image { get; set; }
}

public class DeliveryCost : Entity
{
    public string Name { get; set; } = "";
    public int Hours { get; set; }
    public double Cost { get; set; }
    public int EffortPoints { get; set; }
    public double MinimumDeliveryCost { get; set; }
    public double MaximumDeliveryCost { get; set; }
}

public class Promotion : Entity
{
    public double Value { get; set; }
    public int Type { get; set; }
    public int Scope { get; set; }
    public string? Reference { get; set; }
    public string? Coupon { get; set; }
    public DateTime StartValidityDate { get; set; }
    public DateTime EndtValidityDate { get; set; }
    public int CouponLimit { get; set; }
    public int AvailableCoupons { get; set; }
    public int CouponsByDelivery { get; set; }
}

public class Notification : Entity
{
    public string Content { get; set; } = "";
    public DateTime StartingDate { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? DeliveryId { get; set; }
}

public class Setting
{
    public string Key { get; set; } = "";
    public string Value { get; set; } = "";
}

public class Rating : Entity
{
    public int Type { get; set; }
    public int Value { get; set; }
    public string? DeliveryId { get; set; }
}

public class DeliveryProduct : Entity
{
    public double Subtotal { get; set; }
    public double Discounts { get; set; }
    public int Quantity { get; set; }
    public string? DeliveryId { get; set; }
    public string? ProductId { get; set; }
    public string? PriceId { get; set; }
    public string? PromotionId { get; set; }
}

public class DeliveryPromotion : Entity
{
    public string? PromotionId { get; set; }
    public string? DeliveryId { get; set; }
}

public class Delivery : Entity
{
    public string? DeliverySecondaryId { get; set; }
    public string? ClientId { get; set; }
    public DeliveryStatus Status { get; set; }
    public DateTime DeliveryDateTime { get; set; }
    public double DeliveryCost { get; set; }
    public double TotalDiscounts { get; set; }
    public double Total { get; set; }
    public int SystemEffortPoints { get; set; }
    public int EmployeeEffortPoints { get; set; }
    public string? AddressId { get; set; }
    public string? Coupon { get; set; }
    public string? EmployeeId { get; set; }
    public DateTime SentAt { get; set; }
    public List<DeliveryProduct>? Products { get; set; }
    public List<DeliveryPromotion>? Promotions { get; set; }
}

public class PushRegistration
{
    public string RegistrationId { get; set; } = "";
    public List<string> Tags { get; set; } = new();
    public DateTime UpdatedAt { get; set; }
}

/// <summary>The shape of data.json.</summary>
public class SeedData
{
    public string ClientId { get; set; } = "";
    public string ClientSecret { get; set; } = "";
    public int TokenSeconds { get; set; } = 3600;
    public int EffortPointsPerHour { get; set; } = 10;
    public int FirstSecondaryId { get; set; } = 1000;
    public List<Category> Categories { get; set; } = new();
    public List<Category> Subcategories { get; set; } = new();
    public List<Product> Products { get; set; } = new();
    public List<Supplier> Suppliers { get; set; } = new();
    public List<Employee> Employees { get; set; } = new();
    public List<DeliveryCost> DeliveryCosts { get; set; } = new();
    public List<Promotion> Promotions { get; set; } = new();
    public List<Setting> Settings { get; set; } = new();
    public List<Notification> Notifications { get; set; } = new();
    public List<Client> Clients { get; set; } = new();
    public List<Address> Addresses { get; set; } = new();
}
