// Stand-in for the shop's REST backend (stubs/Backend): the HTTP addresses of shared/API.md over Store.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using SyraLix.Backend;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://localhost:5080");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

var json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
var dataPath = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var seed = JsonSerializer.Deserialize<SeedData>(File.ReadAllText(dataPath), json)
    ?? throw new InvalidOperationException("data.json is empty: " + dataPath);
var store = new Store(seed);

var app = builder.Build();

app.Use(async (context, next) =>
{
    try
    {
        if (context.Request.Path.StartsWithSegments("/api"))
        {
            var header = context.Request.Headers.Authorization.ToString().Trim();
            var space = header.IndexOf(' ');
            var valid = space > 0 && header[..space].Equals("bearer", StringComparison.OrdinalIgnoreCase)
                && store.IsValidToken(header[(space + 1)..].Trim());
            if (!valid) throw new ApiError(401, Codes.Unauthorized, "Falta el token de acceso o ya venció.");
        }
        await next(context);
    }
    catch (ApiError error)
    {
        if (context.Response.HasStarted) throw;
        context.Response.Clear();
        context.Response.StatusCode = error.Status;
        await context.Response.WriteAsJsonAsync(new Dictionary<string, object> { ["Code"] = error.Code, ["Description"] = error.Message }, json);
    }
});

IResult Ok(object? value) => Results.Json(value, json);

async Task<T?> Body<T>(HttpRequest request)
{
    try { return await JsonSerializer.DeserializeAsync<T>(request.Body, json); }
    catch (JsonException e) { throw new ApiError(400, Codes.BadRequest, "El cuerpo de la petición no es válido: " + e.Message); }
}

static string Need(string? value, string name) =>
    string.IsNullOrWhiteSpace(value) ? throw new ApiError(400, Codes.BadRequest, $"Falta el parámetro {name}.") : value;

static double Number(string? value, string name)
{
    var text = Need(value, name).Trim();
    if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)) return number;
    if (double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
    throw new ApiError(400, Codes.BadRequest, $"El parámetro {name} no es un número: {value}");
}

// The app writes dates with DateTime's default format, in whatever culture the device runs.
static DateTime? Date(string? value)
{
    if (string.IsNullOrWhiteSpace(value)) return null;
    var text = value.Trim().Replace("a. m.", "AM").Replace("p. m.", "PM").Replace("a.m.", "AM").Replace("p.m.", "PM");
    foreach (var culture in new[] { CultureInfo.InvariantCulture, CultureInfo.CurrentCulture, new CultureInfo("es-CO"), new CultureInfo("en-US") })
        if (DateTime.TryParse(text, culture, DateTimeStyles.AllowWhiteSpaces, out var date)) return date;
    return null;
}

app.MapPost("/token", async (HttpRequest request) =>
{
    if (!request.HasFormContentType) throw new ApiError(400, Codes.WrongClient, "Se espera un formulario.");
    var form = await request.ReadFormAsync();
    return Ok(store.IssueAppToken(form["grant_type"], form["client_id"], form["client_secret"]));
});

// Clients
app.MapPost("/api/clients", async (HttpRequest request) => Ok(store.Register(await Body<Client>(request))));
app.MapGet("/api/clients/login", (string? email, string? password) => Ok(store.Login(email, password)));
app.MapGet("/api/clients", (string? openId) => Ok(store.ByOpenId(Need(openId, "openId"))));
app.MapGet("/api/clients/recover", (string? email) =>
{
    store.Recover(email);
    return Ok(new Dictionary<string, object> { ["Code"] = 0, ["Description"] = "Te enviamos un correo para recuperar tu contraseña." });
});
app.MapGet("/api/clients/{id}/addresses", (string id) => Ok(store.AddressesOf(id)));
app.MapGet("/api/clients/{id}/deliveries", (string id) => Ok(store.DeliveriesOf(id)));

// Catalogue (the date only defeats caches)
app.MapGet("/api/subcategories", () => Ok(store.Subcategories()));
app.MapGet("/api/catalog", (string? zoneId) => Ok(store.CategoriesCatalog(zoneId, null)));
app.MapGet("/api/catalog/search", (string? keyword, string? zoneId) => Ok(store.CategoriesCatalog(zoneId, keyword ?? "")));
app.MapGet("/api/catalog/{id}/subcategories", (string id, string? zoneId) => Ok(store.SubcategoriesCatalog(id, zoneId, null)));
app.MapGet("/api/catalog/{id}/subcategories/search", (string id, string? keyword, string? zoneId) => Ok(store.SubcategoriesCatalog(id, zoneId, keyword ?? "")));
app.MapGet("/api/catalog/subcategory/{id}", (string id, string? zoneId) => Ok(store.SubcategoryCatalog(id, zoneId, null)));
app.MapGet("/api/catalog/subcategory/{id}/search", (string id, string? keyword, string? zoneId) => Ok(store.SubcategoryCatalog(id, zoneId, keyword ?? "")));
app.MapGet("/api/products/{id}", (string id, string? zoneId) => Ok(store.ProductInZone(id, zoneId)));

// Addresses and coverage
app.MapPost("/api/addresses", async (HttpRequest request) => Ok(store.SaveAddress(await Body<Address>(request))));
app.MapDelete("/api/addresses/{id}", (string id) =>
{
    store.DeleteAddress(id);
    return Results.Ok();
});
app.MapGet("/api/suppliers/coverage", (string? latitude, string? longitude) =>
    Ok(store.Coverage(Number(latitude, "latitude"), Number(longitude, "longitude"))));

// Settings, notifications, slots, availability, coupons
app.MapGet("/api/settings", () => Ok(store.Settings()));
app.MapGet("/api/notifications", () => Ok(store.Notifications()));
app.MapGet("/api/deliverytimes", () => Ok(store.DeliveryTimes()));
app.MapGet("/api/availability", (string? subtotal, string? datetime) =>
{
    if (!string.IsNullOrWhiteSpace(subtotal)) Number(subtotal, "subtotal");
    var from = Date(Need(datetime, "datetime"))
        ?? throw new ApiError(400, Codes.BadRequest, "El parámetro datetime no es una fecha: " + datetime);
    return Ok(store.Availability(from));
});
app.MapGet("/api/coupons/{word}", (string word, string? date) => Ok(store.Coupon(word, Date(date) ?? DateTime.Now)));

// Orders
app.MapPost("/api/deliveries", async (HttpRequest request) => Ok(store.PostDelivery(await Body<Delivery>(request))));
app.MapGet("/api/deliveries/{id}", (string id) => Ok(store.DeliveryDetail(id)));
app.MapPut("/api/deliveries/{id}/status", async (string id, HttpRequest request) =>
{
    var body = await Body<JsonElement>(request);
    int status = body.ValueKind switch
    {
        JsonValueKind.Number when body.TryGetInt32(out var n) => n,
        JsonValueKind.String when int.TryParse(body.GetString(), out var n) => n,
        JsonValueKind.String when Enum.TryParse<DeliveryStatus>(body.GetString(), true, out var s) => (int)s,
        _ => throw new ApiError(400, Codes.BadRequest, "El estado debe ser un número."),
    };
    store.ClientChangesStatus(id, status);
    return Results.Ok();
});
app.MapPut("/api/deliveries/{id}/ratings", async (string id, HttpRequest request) => Ok(store.Rate(id, await Body<List<Rating>>(request))));
app.MapGet("/api/deliveries/{id}/notifications", (string id) => Ok(store.DeliveryNotifications(id)));

// Staff: moves an order on the way the shop's staff would (no token asked)
// {number} is the order's number that the app shows ("Pedido 1005")
app.MapPost("/admin/deliveries/{number}/status/{status:int}", (string number, int status) => Ok(store.StaffChangesStatus(number, status)));

// Identity stand-in for the Facebook sign-in
app.MapGet("/oauth/authorize", (string? client_id, string? redirect_uri, string? response_type, string? email, string? state) =>
{
    Need(client_id, "client_id");
    var redirect = Need(redirect_uri, "redirect_uri");
    if (response_type != "token") throw new ApiError(400, Codes.BadRequest, "Solo se admite response_type=token.");
    if (!Uri.TryCreate(redirect, UriKind.Absolute, out _)) throw new ApiError(400, Codes.BadRequest, "redirect_uri no es una dirección.");
    if (string.IsNullOrWhiteSpace(email) || !email.Contains('@')) throw new ApiError(400, Codes.BadRequest, "Falta un email válido.");
    // Any email that contains an @ gets a token straight away, with no login page or consent step.
    // Facebook's sign-in dialog instead has the person log in before it redirects back with a
    // token.
    var token = store.IssueIdentityToken(email);
    var fragment = $"access_token={Uri.EscapeDataString(token)}&token_type=bearer&expires_in={seed.TokenSeconds}"
        + (string.IsNullOrEmpty(state) ? "" : "&state=" + Uri.EscapeDataString(state));
    return Results.Redirect(redirect.Split('#')[0] + "#" + fragment);
});
app.MapGet("/oauth/done", () => Results.Text("<html><body>Listo.</body></html>", "text/html"));
app.MapGet("/me", (string? access_token) => Ok(store.Me(access_token)));

// Push stand-in: the device's registrations and their tags
app.MapPost("/push/registrations", async (HttpRequest request) => Ok(store.Register(await Body<PushRegistration>(request))));
app.MapDelete("/push/registrations/{id}", (string id) => Ok(new Dictionary<string, object> { ["removed"] = store.Unregister(id) }));
app.MapGet("/push/registrations", () => Ok(store.Registrations()));

app.Run();

public partial class Program;
