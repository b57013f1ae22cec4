// Stand-in for the shop's REST backend (stubs/Backend): the in-memory store and the shop's rules.
using System.Security.Cryptography;
using System.Text;

namespace SyraLix.Backend;

public record TokenInfo(string Kind, string? ClientId, string? IdentityId, string? Email, DateTime Expires);

public class Store
{
    private readonly object gate = new();
    private readonly SeedData seed;
    private readonly Dictionary<string, TokenInfo> tokens = new();
    private readonly List<Client> clients;
    private readonly List<Address> addresses;
    private readonly List<Delivery> deliveries = new();
    private readonly List<Rating> ratings = new();
    private readonly List<Notification> orderNotifications = new();
    private readonly Dictionary<string, PushRegistration> registrations = new();
    private int nextSecondaryId;

    public Store(SeedData seed)
    {
        this.seed = seed;
        clients = seed.Clients;
        addresses = seed.Addresses;
        nextSecondaryId = seed.FirstSecondaryId;
    }

    private static ApiError NotFound(string what) => new(404, Codes.NotFound, what);
    private static ApiError Bad(string what, int code = Codes.BadRequest) => new(400, code, what);

    // ---- tokens and identities ----

    public object IssueAppToken(string? grantType, string? clientId, string? clientSecret)
    {
        if (grantType != "client_credentials")
            throw Bad("Tipo de autorización no soportado.", Codes.WrongClient);
        if (clientId != seed.ClientId || clientSecret != seed.ClientSecret)
            throw Bad("Cliente de la aplicación no válido.", Codes.WrongClient);
        return Issue(new TokenInfo("app", null, null, null, DateTime.UtcNow.AddSeconds(seed.TokenSeconds)));
    }

    public object Login(string? email, string? password)
    {
        lock (gate)
        {
            var client = FindByEmail(email);
            if (client == null || string.IsNullOrEmpty(password) || client.Password != password)
                throw new ApiError(401, Codes.WrongLogin, "El correo o la contraseña no son correctos.");
            return Issue(new TokenInfo("user", client.Id, null, client.Email, DateTime.UtcNow.AddSeconds(seed.TokenSeconds)));
        }
    }

    public string IssueIdentityToken(string email)
    {
        // The id is the first 16 hex digits of the SHA-256 of the trimmed, lower-cased email,
        // prefixed with fb-, so the same address always gets the same identity here. Facebook
        // instead assigns its own user ids, which are not derived from the email.
        var identity = "fb-" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(email.Trim().ToLowerInvariant())))[..16].ToLowerInvariant();
        var token = NewToken();
        lock (gate) tokens[token] = new TokenInfo("oauth", null, identity, email.Trim(), DateTime.UtcNow.AddSeconds(seed.TokenSeconds));
        return token;
    }

    private object Issue(TokenInfo info)
    {
        var token = NewToken();
        lock (gate) tokens[token] = info;
        return new Dictionary<string, object> { ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = seed.TokenSeconds };
    }

    private static string NewToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)).Replace('+', '-').Replace('/', '_');

    public bool IsValidToken(string? token)
    {
        if (string.IsNullOrEmpty(token)) return false;
        lock (gate) return tokens.TryGetValue(token, out var info) && info.Expires > DateTime.UtcNow;
    }

    public object Me(string? token)
    {
        lock (gate)
        {
            if (string.IsNullOrEmpty(token) || !tokens.TryGetValue(token, out var info) || info.Expires <= DateTime.UtcNow)
                throw new ApiError(401, Codes.Unauthorized, "El token de acceso no es válido.");
            if (info.Kind == "oauth")
                return new Dictionary<string, object?> { ["id"] = info.IdentityId, ["email"] = info.Email };
            var client = clients.FirstOrDefault(c => c.Id == info.ClientId)
                ?? throw new ApiError(401, Codes.Unauthorized, "El token no pertenece a un usuario.");
            return new Dictionary<string, object?> { ["id"] = string.IsNullOrEmpty(client.OpenId) ? client.Id : client.OpenId, ["email"] = client.Email };
        }
    }

    // ---- clients ----

    private Client? FindByEmail(string? email) =>
        string.IsNullOrWhiteSpace(email) ? null
        : clients.FirstOrDefault(c => !c.Deleted && string.Equals(c.Email?.Trim(), email.Trim(), StringComparison.OrdinalIgnoreCase));

    public Client Register(Client? client)
    {
        if (client == null || string.IsNullOrWhiteSpace(client.Email) || !client.Email.Contains('@'))
            throw Bad("Escribe un correo electrónico válido.");
        if (string.IsNullOrWhiteSpace(client.Name))
            throw Bad("Escribe tu nombre.");
        if (string.IsNullOrEmpty(client.Password) && string.IsNullOrEmpty(client.OpenId))
            throw Bad("Escribe una contraseña.");
        lock (gate)
        {
            if (FindByEmail(client.Email) != null)
                throw Bad("Ya existe una cuenta con este correo electrónico.", Codes.EmailInUse);
            client.Id = Guid.NewGuid().ToString();
            client.Email = client.Email.Trim();
            client.CreatedAt = client.UpdatedAt = DateTime.Now;
            client.Deleted = false;
            clients.Add(client);
            return client;
        }
    }

    public List<Client> ByOpenId(string openId)
    {
        lock (gate)
            return clients.Where(c => !c.Deleted && (c.OpenId == openId || (string.IsNullOrEmpty(c.OpenId) && c.Id == openId))).ToList();
    }

    public void Recover(string? email)
    {
        lock (gate)
            if (FindByEmail(email) == null) throw NotFound("No hay ninguna cuenta con este correo electrónico.");
    }

    // ---- catalogue ----

    private static object CategoryView(Category c, object? parent, List<object> products) => new
    {
        c.Id, c.Name, c.ImageUrl, c.ThumbnailUrl, Parent = parent, Products = products, Promotion = (object?)null, c.CreatedAt, c.Deleted,
    };

    private static object ProductView(Product p, string? zoneId) => new
    {
        p.Id, p.Name, p.Description, p.Image, ImageUrl = p.Image, ThumbnailUrl = p.Image,
        Units = $"{p.Quantity.ToString(System.Globalization.CultureInfo.InvariantCulture)} {p.UnitMeasure}",
        p.Quantity, p.UnitMeasure,
        Price = new { Id = p.PriceId, Value = p.Price, ProductId = p.Id },
        p.PriceId, Value = p.Price, p.SubcategoryId,
        ZoneId = zoneId ?? p.ZoneIds.FirstOrDefault(), Promotion = (object?)null, p.CreatedAt, p.Deleted,
    };

    private object ParentView(Category sub)
    {
        var parent = seed.Categories.FirstOrDefault(c => c.Id == sub.ParentId);
        return parent == null ? null! : CategoryView(parent, null, new List<object>());
    }

    private List<object> ProductsOf(IEnumerable<string> subcategoryIds, string zoneId, string? keyword)
    {
        var ids = subcategoryIds.ToHashSet();
        return seed.Products
            .Where(p => ids.Contains(p.SubcategoryId) && p.ZoneIds.Contains(zoneId))
            .Where(p => string.IsNullOrWhiteSpace(keyword)
                || p.Name.Contains(keyword.Trim(), StringComparison.OrdinalIgnoreCase)
                || p.Description.Contains(keyword.Trim(), StringComparison.OrdinalIgnoreCase))
            .Select(p => ProductView(p, zoneId)).ToList();
    }

    private static string Zone(string? zoneId) =>
        string.IsNullOrWhiteSpace(zoneId) ? throw Bad("Falta la zona (zoneId).") : zoneId;

    public List<object> Subcategories() =>
        seed.Subcategories.Select(s => CategoryView(s, ParentView(s), new List<object>())).ToList();

    public List<object> CategoriesCatalog(string? zoneId, string? keyword)
    {
        var zone = Zone(zoneId);
        var result = new List<object>();
        foreach (var category in seed.Categories)
        {
            var subs = seed.Subcategories.Where(s => s.ParentId == category.Id).Select(s => s.Id);
            var products = ProductsOf(subs, zone, keyword);
            if (keyword == null || products.Count > 0) result.Add(CategoryView(category, null, products));
        }
        return result;
    }

    public List<object> SubcategoriesCatalog(string categoryId, string? zoneId, string? keyword)
    {
        var zone = Zone(zoneId);
        if (seed.Categories.All(c => c.Id != categoryId)) throw NotFound("La categoría no existe.");
        var result = new List<object>();
        foreach (var sub in seed.Subcategories.Where(s => s.ParentId == categoryId))
        {
            var products = ProductsOf(new[] { sub.Id }, zone, keyword);
            if (keyword == null || products.Count > 0) result.Add(CategoryView(sub, ParentView(sub), products));
        }
        return result;
    }

    public List<object> SubcategoryCatalog(string subcategoryId, string? zoneId, string? keyword)
    {
        var zone = Zone(zoneId);
        var sub = seed.Subcategories.FirstOrDefault(s => s.Id == subcategoryId) ?? throw NotFound("La subcategoría no existe.");
        var products = ProductsOf(new[] { sub.Id }, zone, keyword);
        return keyword == null || products.Count > 0 ? new List<object> { CategoryView(sub, ParentView(sub), products) } : new List<object>();
    }

    public object ProductInZone(string productId, string? zoneId)
    {
        var zone = Zone(zoneId);
        var product = seed.Products.FirstOrDefault(p => p.Id == productId && p.ZoneIds.Contains(zone))
            ?? throw NotFound("El producto no se vende en tu zona.");
        return ProductView(product, zone);
    }

    // ---- addresses and coverage ----

    public Address SaveAddress(Address? address)
    {
        if (address == null || string.IsNullOrWhiteSpace(address.ClientId)) throw Bad("La dirección no tiene cliente.");
        if (string.IsNullOrWhiteSpace(address.MainAddress)) throw Bad("Escribe la dirección.");
        lock (gate)
        {
            if (clients.All(c => c.Id != address.ClientId)) throw NotFound("El cliente no existe.");
            var existing = string.IsNullOrEmpty(address.Id) ? null : addresses.FirstOrDefault(a => a.Id == address.Id);
            if (existing != null && existing.ClientId != address.ClientId) throw Bad("La dirección es de otro cliente.");
            if (string.IsNullOrEmpty(address.ZoneId))
                address.ZoneId = FindSupplier(address.Latitude, address.Longitude)?.ZoneId;
            address.Id = string.IsNullOrEmpty(address.Id) ? Guid.NewGuid().ToString() : address.Id;
            address.CreatedAt = existing?.CreatedAt ?? DateTime.Now;
            address.UpdatedAt = DateTime.Now;
            address.Deleted = false;
            if (existing != null) addresses[addresses.IndexOf(existing)] = address;
            else addresses.Add(address);
            return address;
        }
    }

    public List<Address> AddressesOf(string clientId)
    {
        lock (gate) return addresses.Where(a => a.ClientId == clientId && !a.Deleted).ToList();
    }

    public void DeleteAddress(string id)
    {
        lock (gate)
        {
            var address = addresses.FirstOrDefault(a => a.Id == id && !a.Deleted) ?? throw NotFound("La dirección no existe.");
            if (deliveries.Any(d => d.AddressId == id && d.Status == DeliveryStatus.Pending))
                throw Bad("No puedes borrar una dirección que tiene un pedido pendiente.", Codes.AddressInUse);
            address.Deleted = true;
            address.UpdatedAt = DateTime.Now;
        }
    }

    private Supplier? FindSupplier(double latitude, double longitude) =>
        seed.Suppliers.FirstOrDefault(s => Inside(s.Area, latitude, longitude));

    public object Coverage(double latitude, double longitude)
    {
        var supplier = FindSupplier(latitude, longitude) ?? throw new ApiError(404, Codes.Coverage, "Aún no llegamos a este punto.");
        return new { supplier.Id, supplier.Name, supplier.ZoneId };
    }

    private static bool Inside(List<double[]> area, double lat, double lon)
    {
        var inside = false;
        for (int i = 0, j = area.Count - 1; i < area.Count; j = i++)
        {
            double yi = area[i][0], xi = area[i][1], yj = area[j][0], xj = area[j][1];
            if ((yi > lat) != (yj > lat) && lon < (xj - xi) * (lat - yi) / (yj - yi) + xi) inside = !inside;
        }
        return inside;
    }

    // ---- settings, notifications, slots, coupons ----

    public List<Dictionary<string, string>> Settings() =>
        seed.Settings.Select(s => new Dictionary<string, string> { ["Key"] = s.Key, ["Value"] = s.Value }).ToList();

    public List<Notification> Notifications() =>
        seed.Notifications.Where(n => n.StartingDate <= DateTime.Now).OrderByDescending(n => n.StartingDate).ToList();

    public List<DeliveryCost> DeliveryTimes() => seed.DeliveryCosts;

    public List<object> Availability(DateTime from)
    {
        lock (gate)
        {
            var hour = new DateTime(from.Year, from.Month, from.Day, from.Hour, 0, 0);
            return seed.DeliveryCosts.OrderBy(c => c.Hours).Select(slot =>
            {
                var start = hour.AddHours(slot.Hours);
                var assigned = deliveries
                    .Where(d => d.Status == DeliveryStatus.Pending && d.DeliveryDateTime >= start && d.DeliveryDateTime < start.AddHours(1))
                    .Sum(d => d.SystemEffortPoints);
                return (object)new { DateTime = start, AvailableEffortPoints = Math.Max(0, seed.EffortPointsPerHour - assigned), AssignedEffortPoints = assigned };
            }).ToList();
        }
    }

    private Promotion? ValidCoupon(string? word, DateTime day) =>
        seed.Promotions.FirstOrDefault(p => !p.Deleted && !string.IsNullOrEmpty(p.Coupon)
            && string.Equals(p.Coupon, word?.Trim(), StringComparison.OrdinalIgnoreCase)
            && p.StartValidityDate.Date <= day.Date && day.Date <= p.EndtValidityDate.Date
            && p.AvailableCoupons > 0);

    public Promotion Coupon(string word, DateTime day)
    {
        lock (gate) return ValidCoupon(word, day) ?? throw new ApiError(404, Codes.Coupon, "El cupón no existe, ya venció o se agotó.");
    }

    // ---- orders ----

    public object PostDelivery(Delivery? delivery)
    {
        if (delivery == null) throw Bad("El pedido está vacío.");
        if (delivery.Products == null || delivery.Products.Count == 0) throw Bad("El pedido no tiene productos.");
        lock (gate)
        {
            if (clients.All(c => c.Id != delivery.ClientId)) throw NotFound("El cliente no existe.");
            var address = addresses.FirstOrDefault(a => a.Id == delivery.AddressId && !a.Deleted)
                ?? throw NotFound("La dirección del pedido no existe.");
            if (address.ClientId != delivery.ClientId) throw Bad("La dirección es de otro cliente.");
            if (!string.IsNullOrEmpty(delivery.Id) && deliveries.Any(d => d.Id == delivery.Id)) throw Bad("El pedido ya fue enviado.");
            foreach (var line in delivery.Products)
            {
                var product = seed.Products.FirstOrDefault(p => p.Id == line.ProductId) ?? throw NotFound($"El producto {line.ProductId} no existe.");
                if (line.Quantity <= 0) throw Bad("La cantidad de cada producto debe ser mayor que cero.");
                line.PriceId ??= product.PriceId;
            }
            Promotion? coupon = null;
            if (!string.IsNullOrWhiteSpace(delivery.Coupon))
                coupon = ValidCoupon(delivery.Coupon, DateTime.Now) ?? throw new ApiError(400, Codes.Coupon, "El cupón no existe, ya venció o se agotó.");

            var now = DateTime.Now;
            delivery.Id = string.IsNullOrEmpty(delivery.Id) ? Guid.NewGuid().ToString() : delivery.Id;
            delivery.DeliverySecondaryId = (++nextSecondaryId).ToString();
            delivery.Status = DeliveryStatus.Pending;
            delivery.SentAt = now;
            delivery.CreatedAt = delivery.UpdatedAt = now;
            delivery.EmployeeId = seed.Employees.FirstOrDefault()?.Id;
            if (delivery.DeliveryDateTime == default) delivery.DeliveryDateTime = now;
            foreach (var line in delivery.Products)
            {
                line.Id = string.IsNullOrEmpty(line.Id) ? Guid.NewGuid().ToString() : line.Id;
                line.DeliveryId = delivery.Id;
                line.CreatedAt = now;
            }
            delivery.Promotions ??= new List<DeliveryPromotion>();
            foreach (var promotion in delivery.Promotions)
            {
                promotion.Id = string.IsNullOrEmpty(promotion.Id) ? Guid.NewGuid().ToString() : promotion.Id;
                promotion.DeliveryId = delivery.Id;
            }
            if (coupon != null)
            {
                coupon.AvailableCoupons--;
                delivery.Coupon = coupon.Coupon;
                delivery.Promotions.Add(new DeliveryPromotion { Id = Guid.NewGuid().ToString(), PromotionId = coupon.Id, DeliveryId = delivery.Id, CreatedAt = now });
            }
            deliveries.Add(delivery);
            return DeliveryView(delivery);
        }
    }

    private object DeliveryView(Delivery d)
    {
        var employee = seed.Employees.FirstOrDefault(e => e.Id == d.EmployeeId);
        return new
        {
            d.Id, d.DeliverySecondaryId, d.ClientId, d.Status, d.DeliveryDateTime, d.DeliveryCost, d.TotalDiscounts, d.Total,
            d.SystemEffortPoints, d.EmployeeEffortPoints, d.AddressId,
            Address = addresses.FirstOrDefault(a => a.Id == d.AddressId),
            d.Coupon,
            Ratings = ratings.Where(r => r.DeliveryId == d.Id).ToList(),
            Products = (d.Products ?? new()).Select(line =>
            {
                var product = seed.Products.FirstOrDefault(p => p.Id == line.ProductId);
                return new
                {
                    line.Id, line.Subtotal, line.Discounts, line.Quantity, line.DeliveryId,
                    Product = product == null ? null : ProductView(product, null),
                    line.ProductId,
                    Price = product == null ? null : new { Id = product.PriceId, Value = product.Price, ProductId = product.Id },
                    line.PriceId,
                    Promotion = seed.Promotions.FirstOrDefault(p => p.Id == line.PromotionId),
                    line.PromotionId, line.CreatedAt,
                };
            }).ToList(),
            d.Promotions, d.EmployeeId,
            Employee = employee == null ? null : new { employee.Id, employee.Name, employee.PhoneNumber, employee.Image, Picture = employee.Image },
            d.SentAt, d.CreatedAt, d.UpdatedAt, d.Deleted,
        };
    }

    private Delivery Find(string id) => deliveries.FirstOrDefault(d => d.Id == id) ?? throw NotFound("El pedido no existe.");

    public List<object> DeliveriesOf(string clientId)
    {
        lock (gate)
            return deliveries.Where(d => d.ClientId == clientId).OrderByDescending(d => d.SentAt).Select(DeliveryView).ToList();
    }

    public object DeliveryDetail(string id)
    {
        lock (gate) return DeliveryView(Find(id));
    }

    public void ClientChangesStatus(string id, int status)
    {
        lock (gate)
        {
            var delivery = Find(id);
            if (status != (int)DeliveryStatus.Cancelled)
                throw Bad("Solo puedes cancelar el pedido.", Codes.Status);
            if (delivery.Status != DeliveryStatus.Pending)
                throw Bad("El pedido ya no se puede cancelar.", Codes.Status);
            Move(delivery, DeliveryStatus.Cancelled);
        }
    }

    public object StaffChangesStatus(string number, int status)
    {
        lock (gate)
        {
            var delivery = deliveries.FirstOrDefault(d => d.DeliverySecondaryId == number) ?? throw NotFound("El pedido no existe.");
            if (!Enum.IsDefined(typeof(DeliveryStatus), status))
                throw Bad("Estado desconocido: use 1 (pendiente), 2 (en camino), 3 (cancelado) o 4 (entregado).", Codes.Status);
            if (delivery.Status is DeliveryStatus.Cancelled or DeliveryStatus.Delivered)
                throw Bad("El pedido ya está cerrado.", Codes.Status);
            if ((int)delivery.Status == status)
                throw Bad("El pedido ya tiene ese estado.", Codes.Status);
            Move(delivery, (DeliveryStatus)status);
            return DeliveryView(delivery);
        }
    }

    private void Move(Delivery delivery, DeliveryStatus status)
    {
        delivery.Status = status;
        delivery.UpdatedAt = DateTime.Now;
        var text = status switch
        {
            DeliveryStatus.Pending => "está pendiente",
            DeliveryStatus.InProgress => "va en camino",
            DeliveryStatus.Cancelled => "fue cancelado",
            _ => "fue entregado",
        };
        orderNotifications.Add(new Notification
        {
            Id = Guid.NewGuid().ToString(), DeliveryId = delivery.Id, CreatedAt = DateTime.Now,
            StartingDate = DateTime.Now, Content = $"Tu pedido {delivery.DeliverySecondaryId} {text}.",
        });
    }

    public Rating Rate(string id, List<Rating>? list)
    {
        if (list == null || list.Count == 0) throw Bad("No hay calificaciones.", Codes.Rating);
        lock (gate)
        {
            var delivery = Find(id);
            if (delivery.Status != DeliveryStatus.Delivered) throw Bad("Solo puedes calificar un pedido entregado.", Codes.Rating);
            if (ratings.Any(r => r.DeliveryId == id)) throw Bad("Este pedido ya fue calificado.", Codes.Rating);
            foreach (var rating in list)
            {
                rating.Id = string.IsNullOrEmpty(rating.Id) ? Guid.NewGuid().ToString() : rating.Id;
                rating.DeliveryId = id;
                rating.CreatedAt = rating.UpdatedAt = DateTime.Now;
                ratings.Add(rating);
            }
            return list[0];
        }
    }

    public List<Notification> DeliveryNotifications(string id)
    {
        lock (gate)
        {
            Find(id);
            return orderNotifications.Where(n => n.DeliveryId == id).OrderByDescending(n => n.StartingDate).ToList();
        }
    }

    // ---- push registrations ----

    public PushRegistration Register(PushRegistration? registration)
    {
        if (registration == null || string.IsNullOrWhiteSpace(registration.RegistrationId)) throw Bad("Falta registrationId.");
        registration.Tags ??= new List<string>();
        registration.UpdatedAt = DateTime.Now;
        lock (gate) registrations[registration.RegistrationId] = registration;
        return registration;
    }

    public bool Unregister(string id)
    {
        lock (gate) return registrations.Remove(id);
    }

    public List<PushRegistration> Registrations()
    {
        lock (gate) return registrations.Values.ToList();
    }
}
