/*
 * Calls a remote HTTP API and reports each call's outcome as a typed response whose HttpResponse
 * holds the status. Except GetFacebookUserInfo, each public method appends an endpoint template
 * from settings to the ApiRoot setting, gets an access token from GetToken, sends the request with
 * an Authorization header and, on success, usually fills the result from the JSON body. GetToken
 * reuses a token saved to file until its stored expiry passes; otherwise it requests a new one
 * with client credentials. Subcategories and addresses come from file caches when recent, and some
 * writes delete cache files.
 */
namespace SyraLix.Logic.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Contracts;
    using SyraLix.Logic.Enumerations;
    using CommonServiceLocator;
    using Models;
    using Models.Responses;

    /// <summary>
    /// Every collaborator is resolved from the global service locator, so the locator must be
    /// configured before an instance is created. Each public method catches all exceptions, so
    /// callers get failures as status codes in HttpResponse, not as thrown errors. There are three
    /// kinds of failure: a 408 made up locally when there is no network, a 400 made up locally for
    /// any exception, and the server's own response when the server rejects the request.
    /// </summary>
    public class ApiService : IApiService
    {
        #region Services

        /// <summary>
        /// Provides configuration strings through GetSetting (root, endpoint templates, client
        /// credentials) and persistent values through the storage methods, where GetToken keeps the
        /// token expiry under "ExpirationTime".
        /// </summary>
        private ISettingsService settingsService;
        /// <summary>
        /// Performs the actual GET, POST, PUT and DELETE calls. Overloads take an object body and a
        /// header dictionary, and body serialization happens inside this service.
        /// </summary>
        private IHttpClientService httpClientService;
        /// <summary>
        /// Turns a successful HttpResponseMessage body into the requested type. A deserialization
        /// error is caught by the calling method and becomes a 400 result.
        /// </summary>
        private IJsonService jsonService;
        /// <summary>
        /// Keeps the saved token under "Token" and the caches under "Subcategories" and
        /// "Addresses". It is also asked to delete "Addresses" and "Deliveries" after writes
        /// succeed.
        /// </summary>
        private IFileService fileService;
        /// <summary>
        /// IsNetworkAvailable is checked before any HTTP call. When it is false, the methods return
        /// a locally built 408 and never contact the server.
        /// </summary>
        private INetworkService networkService;

        #endregion

        #region Attribures

        /// <summary>
        /// Value of the ApiVersion setting, read once in the constructor.
        /// </summary>
        string apiServiceVersion;
        /// <summary>
        /// Prefix joined to each endpoint template by plain string concatenation, with no separator
        /// added. For example, root "R/" and template "clients" give "R/clients", so one of the two
        /// settings must supply the slash.
        /// </summary>
        string apiRoot;

        #endregion

        #region Constructors

        /// <summary>
        /// Runs outside any try block. A service that cannot be resolved, or a failing settings
        /// read, throws from construction instead of becoming a response code.
        /// </summary>
        public ApiService()
        {
            httpClientService = ServiceLocator.Current.GetInstance<IHttpClientService>();
            settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
            jsonService = ServiceLocator.Current.GetInstance<IJsonService>();
            fileService = ServiceLocator.Current.GetInstance<IFileService>();
            networkService = ServiceLocator.Current.GetInstance<INetworkService>();

            // The root and version are captured here once, so later changes to these settings are
            // not seen by this instance. Endpoint templates, by contrast, are looked up from
            // settings on every call.
            apiServiceVersion = settingsService.GetSetting("ApiVersion");
            apiRoot = settingsService.GetSetting("ApiRoot");
        }

        #endregion

        #region General

        /// <summary>
        /// Percent-encodes a value so that it can sit inside a URL template. For example, "a
        /// b&amp;c" becomes "a%20b%26c" and "x+y@z" becomes "x%2By%40z". Null is passed through
        /// because Uri.EscapeDataString throws on null. string.Format then renders the null
        /// argument as an empty string.
        /// </summary>
        private static string EscapeValue(string value)
        {
            return value == null ? null : Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Loads a previously saved response object by file name. The callers immediately set
        /// HttpResponse on the result, so a null load would raise a NullReferenceException inside
        /// their try and end as a 400.
        /// </summary>
        private async Task<T> GetCache<T>(string fileName)
        {
            return await fileService.LoadAsync<T>(fileName);
        }

        /// <summary>
        /// Produces the access token used by all authenticated calls. It returns the saved token if
        /// it has not expired; otherwise, when online, it posts a client-credentials request and
        /// persists the result. When offline it returns 408, and on any exception it returns 400. A
        /// null Token in the result is the signal callers test for failure.
        /// </summary>
        private async Task<TokenResponse> GetToken()
        {
            try
            {
                // Both conditions must hold: the stored expiry is still in the future and the
                // token file exists. For example, a token with ExpiresIn 3600 fetched at 10:00
                // gets an expiry of 11:00. A call at 10:30 reuses the file, and a call at 11:05
                // falls through to a new request.
                if (settingsService.GetStorageValue<DateTime>("ExpirationTime").ToLocalTime() > DateTime.Now &&
                    await fileService.FileExists("Token", null))
                {
                    // No HTTP call happens on this path, so a 200 response is made up locally to
                    // keep the result shape the same as a fresh fetch.
                    return new TokenResponse
                    {
                        Token = await fileService.LoadAsync<Token>("Token"),
                        HttpResponse = new HttpResponseMessage(HttpStatusCode.OK),
                    };
                }

                // The cached-token check above runs before this test, so an unexpired token is
                // returned even when the network is down.
                if (networkService.IsNetworkAvailable)
                {
                    var url = this.apiRoot + this.settingsService.GetSetting("Token");
                    // FormUrlEncodedContent sends these pairs as an
                    // application/x-www-form-urlencoded body. This carries the OAuth 2.0
                    // client-credentials grant with the client id and secret read from settings.
                    var parameters = new FormUrlEncodedContent(new[] {
                        new KeyValuePair<string, string>("grant_type", "client_credentials"),
                        new KeyValuePair<string, string>("client_id", this.settingsService.GetSetting("ClientId")),
                        new KeyValuePair<string, string>("client_secret", this.settingsService.GetSetting("ClientSecret"))
                        });
                    var response = await httpClientService.PostAsync(url, parameters);

                    // Only a success status is parsed as a token. Any other status skips parsing
                    // and leaves Token null.
                    if (response.IsSuccessStatusCode)
                    {
                        var tokenResponse = new TokenResponse { HttpResponse = response, };
                        tokenResponse.Token = await jsonService.DeserializeResponse<Token>(response);

                        // The expiry is the local time now plus ExpiresIn seconds, with no margin
                        // subtracted. It is written before the file is saved. If deserialization
                        // yields a null token, reading ExpiresIn throws and the catch below
                        // returns 400.
                        settingsService.AddOrUpdateStorageValue("ExpirationTime", DateTime.Now.AddSeconds(tokenResponse.Token.ExpiresIn));
                        // The file write completes before the token is returned. If it throws, the
                        // catch turns the whole call into a 400 even though a token was received.
                        await fileService.SaveAsync("Token", tokenResponse.Token);

                        return tokenResponse;
                    }
                    // The server's own failure response (for example 401 for rejected credentials)
                    // is kept, so callers forward the real status.
                    return new TokenResponse { HttpResponse = response };
                }
                // Built locally without any request. 408 marks the offline case throughout this
                // class.
                return new TokenResponse
                {
                    HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout),
                };
            }
            catch (Exception)
            {
                // Any exception, including network, parsing or file errors, collapses to a locally
                // built 400. The original exception is discarded.
                return new TokenResponse
                {
                    HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest),
                };
            }
        }

        #endregion

        #region POST

        /// <summary>
        /// Posts a Client object to the register endpoint with the app token. On success, the
        /// Client returned by the server is parsed into the result.
        /// </summary>
        public async Task<ClientResponse> RegisterClient(Client client)
        {
            try
            {
                // The URL is composed before the network check, so the settings lookup runs even
                // when offline.
                var url = this.apiRoot + this.settingsService.GetSetting("RegisterClientEndPoint");

                if (networkService.IsNetworkAvailable)
                {
                    // A null Token after this call means GetToken failed. The token response's
                    // HttpResponse is then returned in place of a server reply.
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        // The header value is the token type and access token joined by one space.
                        // For example, type "Bearer" and access token "abc" give "Bearer abc".
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        // This overload takes the Client as an object; httpClientService decides
                        // how it is serialized into the body.
                        var response = await httpClientService.PostAsync(url, client, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var clientResponse = new ClientResponse { HttpResponse = response };
                            clientResponse.Client = await jsonService.DeserializeResponse<Client>(response);

                            return clientResponse;
                        }

                        // A non-success reply is returned with Client left null, so callers must
                        // check the status before reading Client.
                        return new ClientResponse { HttpResponse = response };
                    }

                    // Forwards whatever GetToken produced, whether the server's token error, 408
                    // or 400.
                    return new ClientResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                // Reached only when the network is unavailable.
                return new ClientResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                // Any exception becomes 400, including one thrown while parsing a successful
                // reply.
                return new ClientResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }
        #endregion

        #region GET

        /// <summary>
        /// Sends the credentials to the login endpoint using the app token. On success it returns a
        /// TokenResponse that holds the user token from the body. The declared return type is
        /// ResponseBase, so callers must cast to reach Token.
        /// </summary>
        public async Task<ResponseBase> Login(string email, string password)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    // The template takes two placeholders, {0} for the escaped email and {1} for
                    // the escaped password. For example, the email "a+b@c" is inserted as
                    // "a%2Bb%40c".
                    var url = this.apiRoot + string.Format(this.settingsService.GetSetting("LoginEndPoint"), EscapeValue(email), EscapeValue(password));

                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            // This user token is only returned. It is neither saved to file nor
                            // allowed to change ExpirationTime, so GetToken keeps using the
                            // client-credentials token.
                            var userToken = await jsonService.DeserializeResponse<Token>(response);
                            return new TokenResponse { HttpResponse = response, Token = userToken, };
                        }

                        // On failure the result is still a TokenResponse, but with Token null.
                        return new TokenResponse { HttpResponse = response };
                    }

                    // Token acquisition failed, so the app token's failure status is reported as
                    // the login result.
                    return new TokenResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new TokenResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new TokenResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Looks up a user by the given id and returns a ClientResponse typed as ResponseBase.
        /// </summary>
        public async Task<ResponseBase> GetUserByOpenId(string openId)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        // The id is escaped before it is put into the template's {0} placeholder.
                        var response = await httpClientService.GetAsync(this.apiRoot + string.Format(this.settingsService.GetSetting("GetUserByOpenIdEndPoint"), EscapeValue(openId)), header);

                        if (response.IsSuccessStatusCode)
                        {
                            // The body is a list, not a single object, and only its first entry is
                            // kept.
                            var clients = await jsonService.DeserializeResponse<List<Client>>(response);
                            // For an empty list, Client is null while the status is still a
                            // success; callers must handle that. A null list throws on Count and
                            // ends as a 400.
                            var clientResponse = new ClientResponse
                            {
                                HttpResponse = response,
                                Client = clients.Count > 0 ? clients.FirstOrDefault() : null,
                            };
                            return clientResponse;
                        }

                        return new ClientResponse { HttpResponse = response };
                    }

                    return new ClientResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new ClientResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new ClientResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Requests password recovery for the escaped email. The body is never read, so success or
        /// failure is carried only by the status in HttpResponse.
        /// </summary>
        public async Task<ResponseBase> RecoverPassword(string email)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(this.apiRoot + string.Format(this.settingsService.GetSetting("RecoverPasswordEndPoint"), EscapeValue(email)), header);
                        // Any reply, successful or not, is wrapped unchanged.
                        return new ResponseBase { HttpResponse = response };
                    }

                    return new ResponseBase { HttpResponse = tokenResponse.HttpResponse };
                }

                return new ResponseBase { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new ResponseBase { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Returns subcategories from the file cache when it is recent, otherwise fetches them and
        /// refreshes the cache. Because the cache is checked first, this works offline while the
        /// cache is recent.
        /// </summary>
        public async Task<CatalogResponse> GetSubcategories()
        {
            try
            {
                string fileName = "Subcategories";

                // The age limit 24 is passed to the file service, which decides what counts as
                // recent. No network check or token is needed for this branch.
                if(fileService.ExistRecentCache(fileName, 24))
                {
                    var cacheCatalogResponse = await GetCache<CatalogResponse>(fileName);
                    // Whatever HttpResponse was read back from the file is replaced with a fresh
                    // 200, so cached data looks like a successful call.
                    cacheCatalogResponse.HttpResponse = new HttpResponseMessage(HttpStatusCode.OK);
                    return cacheCatalogResponse;
                }

                if (networkService.IsNetworkAvailable)
                {
                    var url = this.apiRoot + this.settingsService.GetSetting("GetSubcategoriesEndPoint");

                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var catalogResponse = new CatalogResponse { HttpResponse = response, };
                            // The category list is attached to the response before saving, so the
                            // cache file holds the same object shape that the cache branch later
                            // loads.
                            catalogResponse.Categories = await jsonService.DeserializeResponse<List<Category>>(response);

                            // Saved only after a successful reply; a failed reply leaves any older
                            // cache file in place.
                            await fileService.SaveAsync(fileName, catalogResponse);

                            return catalogResponse;
                        }

                        // A server failure returns no categories and does not touch the cache.
                        return new CatalogResponse { HttpResponse = response };
                    }

                    return new CatalogResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Fetches the category catalog for a zone. Unlike GetSubcategories, it is not cached.
        /// </summary>
        public async Task<CatalogResponse> GetCategoriesCatalog(string zoneId)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    // The arguments are {0} zone id and {1} the current local time. With
                    // InvariantCulture, a plain {1} renders the time as "MM/dd/yyyy HH:mm:ss",
                    // while a format in the template such as {1:yyyyMMdd} overrides that. If the
                    // template has no {1}, string.Format ignores the extra argument.
                    var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("GetCategoriesCatalogEndPoint"), zoneId, DateTime.Now);

                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var catalogResponse = new CatalogResponse
                            {
                                HttpResponse = response,
                            };
                            // The body is parsed as a list of Category, the same type that all
                            // catalog and filter methods return.
                            catalogResponse.Categories = await jsonService.DeserializeResponse<List<Category>>(response);
                            return catalogResponse;
                        }

                        return new CatalogResponse { HttpResponse = response };
                    }

                    return new CatalogResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Fetches subcategories of one category in a zone, following the same token, header and
        /// status flow as GetCategoriesCatalog.
        /// </summary>
        public async Task<CatalogResponse> GetSubcategoriesCatalog(string categoryId, string zoneId)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    // The placeholders are {0} category id, {1} zone id and {2} the current time,
                    // formatted with the invariant culture.
                    var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("GetSubcategoriesCatalogEndPoint"), categoryId, zoneId, DateTime.Now);

                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var catalogResponse = new CatalogResponse { HttpResponse = response, };
                            catalogResponse.Categories = await jsonService.DeserializeResponse<List<Category>>(response);
                            return catalogResponse;
                        }

                        return new CatalogResponse { HttpResponse = response };
                    }
                    return new CatalogResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Same flow as GetSubcategoriesCatalog but with its own endpoint template and a
        /// subcategory id as {0}.
        /// </summary>
        public async Task<CatalogResponse> GetSubcategoryCatalog(string subcategoryId, string zoneId)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    // Placeholder order: {0} subcategory id, {1} zone id, {2} current time.
                    var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("GetSubcategoryCatalogEndPoint"), subcategoryId, zoneId, DateTime.Now);

                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var catalogResponse = new CatalogResponse { HttpResponse = response, };
                            catalogResponse.Categories = await jsonService.DeserializeResponse<List<Category>>(response);
                            return catalogResponse;
                        }

                        return new CatalogResponse { HttpResponse = response };
                    }
                    return new CatalogResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Searches categories by keyword in a zone. The keyword is the only argument escaped here;
        /// the ids are inserted as given.
        /// </summary>
        public async Task<CatalogResponse> FilterCategoriesCatalog(string keyword, string zoneId)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    // Placeholders: {0} escaped keyword, {1} zone id, {2} current time. A null
                    // keyword renders as an empty string.
                    var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("FilterCategoriesCatalogEndPoint"), EscapeValue(keyword), zoneId, DateTime.Now);

                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var catalogResponse = new CatalogResponse { HttpResponse = response, };
                            catalogResponse.Categories = await jsonService.DeserializeResponse<List<Category>>(response);
                            return catalogResponse;
                        }

                        return new CatalogResponse { HttpResponse = response };
                    }

                    return new CatalogResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Keyword search restricted to one category, returned as a list of Category.
        /// </summary>
        public async Task<CatalogResponse> FilterSubcategoriesCatalog(string categoryId, string keyword, string zoneId)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    // Placeholders: {0} category id, {1} escaped keyword, {2} zone id, {3} current
                    // time.
                    var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("FilterSubcategoriesCatalogEndPoint"), categoryId, EscapeValue(keyword), zoneId, DateTime.Now);

                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var catalogResponse = new CatalogResponse { HttpResponse = response, };
                            catalogResponse.Categories = await jsonService.DeserializeResponse<List<Category>>(response);
                            return catalogResponse;
                        }

                        return new CatalogResponse { HttpResponse = response };
                    }

                    return new CatalogResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Same argument list and flow as FilterSubcategoriesCatalog but read from a different
        /// endpoint template.
        /// </summary>
        public async Task<CatalogResponse> FilterSubcategoryCatalog(string categoryId, string keyword, string zoneId)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    // Placeholder order matches FilterSubcategoriesCatalog: {0} category id, {1}
                    // escaped keyword, {2} zone id, {3} current time.
                    var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("FilterSubcategoryCatalogEndPoint"), categoryId, EscapeValue(keyword), zoneId, DateTime.Now);

                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var catalogResponse = new CatalogResponse { HttpResponse = response, };
                            catalogResponse.Categories = await jsonService.DeserializeResponse<List<Category>>(response);
                            return catalogResponse;
                        }

                        return new CatalogResponse { HttpResponse = response };
                    }

                    return new CatalogResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new CatalogResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Posts a new address and returns the server's saved copy in Address.
        /// </summary>
        public async Task<AddressResponse> AddAddress(Address address)
        {
            try
            {
                var url = this.apiRoot + this.settingsService.GetSetting("AddAddressesEndPoint");

                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.PostAsync(url, address, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var addressResponse = new AddressResponse { HttpResponse = response, };
                            addressResponse.Address = await jsonService.DeserializeResponse<Address>(response);

                            // Deleting the address cache after success makes the next GetAddresses
                            // call fetch from the server instead of serving the recent cached
                            // list. On failure the cache is kept.
                            fileService.Delete("Addresses");
                            return addressResponse;
                        }

                        return new AddressResponse { HttpResponse = response };
                    }

                    return new AddressResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new AddressResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new AddressResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Fetches notifications with no parameters; the overload further down takes an id and uses
        /// a different endpoint.
        /// </summary>
        public async Task<NotificationsResponse> GetNotifications()
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        // The URL is just root plus template, so the template must not contain
                        // placeholders here.
                        var response = await httpClientService.GetAsync(this.apiRoot + this.settingsService.GetSetting("GetNotificationsEndPoint"), header);

                        if (response.IsSuccessStatusCode)
                        {
                            var notificationResponse = new NotificationsResponse { HttpResponse = response, };
                            notificationResponse.Notifications = await jsonService.DeserializeResponse<List<Notification>>(response);
                            return notificationResponse;
                        }

                        return new NotificationsResponse { HttpResponse = response };
                    }

                    return new NotificationsResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new NotificationsResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new NotificationsResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        #endregion

        #region POSTER

        /// <summary>
        /// Returns the address list from the "Addresses" cache when it is recent, otherwise fetches
        /// it for the client and caches it. The cache file name does not include clientId.
        /// </summary>
        public async Task<AddressResponse> GetAddresses(string clientId)
        {
            try
            {
                string fileName = "Addresses";

                // Checked before the network test, so a recent cache is served offline as well as
                // online.
                if(fileService.ExistRecentCache(fileName, 24))
                {
                    var cacheAddressResponse = await GetCache<AddressResponse>(fileName);
                    // As in GetSubcategories, the loaded response is given a new 200 so callers
                    // treat it as fresh.
                    cacheAddressResponse.HttpResponse = new HttpResponseMessage(HttpStatusCode.OK);
                    return cacheAddressResponse;
                }

                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        // clientId is inserted into {0} without escaping, using the current
                        // culture.
                        var response = await httpClientService.GetAsync(this.apiRoot + string.Format(this.settingsService.GetSetting("GetAddressEndPoint"), clientId), header);

                        if (response.IsSuccessStatusCode)
                        {
                            var addressResponse = new AddressResponse { HttpResponse = response, };
                            addressResponse.Addresses = await jsonService.DeserializeResponse<List<Address>>(response);
                            // Saved only on success. AddAddress and DeleteAddress delete this
                            // file, which forces the next call back to the server.
                            await fileService.SaveAsync(fileName, addressResponse);

                            return addressResponse;
                        }

                        return new AddressResponse { HttpResponse = response };
                    }

                    return new AddressResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new AddressResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new AddressResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Sends a DELETE for the address id. The reply body is not parsed.
        /// </summary>
        public async Task<ResponseBase> DeleteAddress(string id)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {


                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        // The id fills {0} of the template as given.
                        var response = await httpClientService.DeleteAsync(this.apiRoot + string.Format(this.settingsService.GetSetting("DeleteAddressEndPoint"), id), header);

                        if (response.IsSuccessStatusCode)
                        {
                            var addressResponse = new ResponseBase { HttpResponse = response, };

                            // The cached address list is dropped only when the delete succeeds, so
                            // a failed delete leaves the cache as it was.
                            fileService.Delete("Addresses");
                            return addressResponse;
                        }

                        return new ResponseBase { HttpResponse = response };
                    }

                    return new ResponseBase { HttpResponse = tokenResponse.HttpResponse };
                }

                return new ResponseBase { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new ResponseBase { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Fetches remote settings as a list of Setting. The list is only returned and is not
        /// stored through settingsService.
        /// </summary>
        public async Task<SettingsResponse> GetSettings()
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        // The endpoint takes no placeholders; root plus template is the whole URL.
                        var response = await httpClientService.GetAsync(this.apiRoot + this.settingsService.GetSetting("GetSettingsEndPoint"), header);

                        if (response.IsSuccessStatusCode)
                        {
                            var settingsResponse = new SettingsResponse { HttpResponse = response, };
                            settingsResponse.Settings = await jsonService.DeserializeResponse<List<Setting>>(response);

                            return settingsResponse;
                        }

                        return new SettingsResponse { HttpResponse = response };
                    }

                    return new SettingsResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new SettingsResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new SettingsResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Fetches delivery times. The body is parsed as a list of DeliveryCost and stored in
        /// DeliveryTimes.
        /// </summary>
        public async Task<DeliveryTimeResponse> GetDeliveryTimes()
        {
            try
            {
                var url = this.apiRoot + this.settingsService.GetSetting("GetDeliveryTimesEndPoint");

                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var deliveryTimeResponse = new DeliveryTimeResponse { HttpResponse = response, };
                            deliveryTimeResponse.DeliveryTimes = await jsonService.DeserializeResponse<List<DeliveryCost>>(response);
                            return deliveryTimeResponse;
                        }

                        return new DeliveryTimeResponse { HttpResponse = response };
                    }

                    return new DeliveryTimeResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new DeliveryTimeResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new DeliveryTimeResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Looks up a coupon by word and returns it as a single Promotion in Coupon.
        /// </summary>
        public async Task<PromotionResponse> GetCoupon(string word)
        {
            try
            {
                // Placeholders: {0} escaped word and {1} current time, formatted with the
                // invariant culture. This URL is built before the network check.
                var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("GetCouponEndPoint"), EscapeValue(word), DateTime.Now);
                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var promotionResponse = new PromotionResponse { HttpResponse = response, };
                            promotionResponse.Coupon = await jsonService.DeserializeResponse<Promotion>(response);
                            return promotionResponse;
                        }

                        return new PromotionResponse { HttpResponse = response };
                    }

                    return new PromotionResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new PromotionResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new PromotionResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Posts a Delivery and returns the server's copy. On success it also removes the
        /// "Deliveries" file through fileService.
        /// </summary>
        public async Task<DeliveryResponse> PostDelivery(Delivery delivery)
        {
            try
            {
                var url = this.apiRoot + this.settingsService.GetSetting("PostDeliveryEndPoint");

                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        // Here the format is applied to the full URL including the root, with {0}
                        // being the current time. Any brace characters in ApiRoot would therefore
                        // be read as placeholders and throw, which ends as a 400.
                        var response = await httpClientService.PostAsync(string.Format(CultureInfo.InvariantCulture, url, DateTime.Now), delivery, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var deliveryResponse = new DeliveryResponse { HttpResponse = response, };
                            deliveryResponse.Delivery = await jsonService.DeserializeResponse<Delivery>(response);
                            // Runs only after a successful post and parse; a failure leaves the
                            // file alone.
                            fileService.Delete("Deliveries");
                            return deliveryResponse;
                        }

                        return new DeliveryResponse { HttpResponse = response };
                    }

                    return new DeliveryResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new DeliveryResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new DeliveryResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        #endregion

        #region GET

        /// <summary>
        /// Fetches the deliveries for an id as a list in Deliveries, leaving the single Delivery
        /// property unset.
        /// </summary>
        public async Task<DeliveryResponse> GetDeliveries(string id)
        {
            try
            {
                // The id goes into {0} with the current culture. This list is read from the server
                // on every call.
                var url = this.apiRoot + string.Format(this.settingsService.GetSetting("GetDeliveriesEndPoint"), id);

                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var deliveryResponse = new DeliveryResponse { HttpResponse = response, };
                            deliveryResponse.Deliveries = await jsonService.DeserializeResponse<List<Delivery>>(response);
                            return deliveryResponse;
                        }

                        return new DeliveryResponse { HttpResponse = response };
                    }
                    return new DeliveryResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new DeliveryResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new DeliveryResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Fetches one delivery by id into Delivery. It uses the same response type as
        /// GetDeliveries but fills the other property.
        /// </summary>
        public async Task<DeliveryResponse> GetDeliveryDetail(string id)
        {
            try
            {
                var url = this.apiRoot + string.Format(this.settingsService.GetSetting("GetDeliveryDetailEndPoint"), id);

                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var deliveryResponse = new DeliveryResponse { HttpResponse = response, };
                            deliveryResponse.Delivery = await jsonService.DeserializeResponse<Delivery>(response);
                            return deliveryResponse;
                        }

                        return new DeliveryResponse { HttpResponse = response };
                    }

                    return new DeliveryResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new DeliveryResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new DeliveryResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Sends the new status with PUT. On success it deletes the "Deliveries" file and returns
        /// only the status, without parsing the body.
        /// </summary>
        public async Task<ResponseBase> ChangeDeliveryStatus(string id, DeliveryStatus newStatus)
        {
            try
            {
                // The template is read under the ChangeOrderStatusEndPoint key, with {0} the id
                // and {1} the current time in the invariant culture.
                var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("ChangeOrderStatusEndPoint"), id, DateTime.Now);
                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        // The enum value itself is the request body; how it is serialized depends
                        // on httpClientService.
                        var response = await httpClientService.PutAsync(url, newStatus, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var deliveryResponse = new ResponseBase { HttpResponse = response, };

                            fileService.Delete("Deliveries");
                            return deliveryResponse;
                        }

                        return new ResponseBase { HttpResponse = response };
                    }

                    return new ResponseBase { HttpResponse = tokenResponse.HttpResponse };
                }

                return new ResponseBase { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new ResponseBase { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// PUTs a list of ratings for an order id, but parses the reply as a single Rating.
        /// </summary>
        public async Task<RatingResponse> RateOrder(List<Rating> ratings, string id)
        {
            try
            {
                // The id goes into {0} with the current culture. No time argument is passed here.
                var url = this.apiRoot + string.Format(this.settingsService.GetSetting("RateOrderEndPoint"), id);
                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.PutAsync(url, ratings, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var ratingResponse = new RatingResponse { HttpResponse = response, };
                            // A reply body that does not parse as one Rating throws and is caught
                            // as a 400, even though the PUT itself succeeded.
                            ratingResponse.Rating = await jsonService.DeserializeResponse<Rating>(response);

                            return ratingResponse;
                        }

                        return new RatingResponse { HttpResponse = response };
                    }

                    return new RatingResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new RatingResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new RatingResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Asks which supplier serves the given coordinates and returns it in Supplier.
        /// </summary>
        public async Task<SupplierResponse> ValidateCoverage(double latitude, double longitude)
        {
            try
            {
                // InvariantCulture keeps a dot as the decimal separator. For example, 4.65 and
                // -74.1 render as "4.65" and "-74.1" rather than "4,65" under cultures that use a
                // comma. The coordinates fill {0} and {1}.
                var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("GetSupplierEndPoint"), latitude, longitude);

                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var supplierResponse = new SupplierResponse { HttpResponse = response, };
                            supplierResponse.Supplier = await jsonService.DeserializeResponse<Supplier>(response);
                            return supplierResponse;
                        }

                        return new SupplierResponse { HttpResponse = response };
                    }
                    return new SupplierResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new SupplierResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new SupplierResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Queries service availability for a subtotal and a moment, returned as a list in
        /// ServiceAvailabilities.
        /// </summary>
        public async Task<ServiceAvailabilityResponse> GetServiceAvailability(double subtotal, DateTime datetime)
        {
            try
            {
                // The date is first turned into invariant text of the form "MM/dd/yyyy HH:mm:ss"
                // and then escaped, so "/" becomes %2F, the space %20 and ":" %3A. The subtotal is
                // formatted with a dot decimal, so 12.5 becomes "12.5".
                var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("GetServiceAvailabilityEndPoint"), subtotal, EscapeValue(datetime.ToString(CultureInfo.InvariantCulture)));

                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var serviceAvailabilityResponse = new ServiceAvailabilityResponse { HttpResponse = response, };
                            serviceAvailabilityResponse.ServiceAvailabilities = await jsonService.DeserializeResponse<List<ServiceAvailability>>(response);
                            return serviceAvailabilityResponse;
                        }

                        return new ServiceAvailabilityResponse { HttpResponse = response };
                    }
                    return new ServiceAvailabilityResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new ServiceAvailabilityResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new ServiceAvailabilityResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Fetches profile data with a token supplied by the caller. GetToken is not called and no
        /// Authorization header is sent; the passed token is the only credential.
        /// </summary>
        public async Task<FacebookUserResponse> GetFacebookUserInfo(string token)
        {
            try
            {
                if (networkService.IsNetworkAvailable)
                {
                    // The template is used on its own without ApiRoot, so it must hold a complete
                    // URL with the token in {0}. This GetAsync overload takes no header
                    // dictionary.
                    var response = await httpClientService.GetAsync(string.Format(this.settingsService.GetSetting("GetFacebookInfoEndPoint"),token));

                    if (response.IsSuccessStatusCode)
                    {
                        var facebookUserResponse = new FacebookUserResponse();
                        facebookUserResponse.HttpResponse = response;
                        // On success the body is parsed into FacebookUser; on failure only the
                        // reply is kept.
                        facebookUserResponse.FacebookUser = await this.jsonService.DeserializeResponse<FacebookUser>(response);
                        return facebookUserResponse;
                    }
                    return new FacebookUserResponse { HttpResponse = response };
                }
                return new FacebookUserResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new FacebookUserResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Overload of GetNotifications that fetches notifications for one id from the delivery
        /// notifications endpoint.
        /// </summary>
        public async Task<NotificationsResponse> GetNotifications(string id)
        {
            try
            {
                // The id goes into {0} with the current culture.
                var url = this.apiRoot + string.Format(this.settingsService.GetSetting("GetDeliveryNotificationsEndPoint"), id);

                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var notificationResponse = new NotificationsResponse { HttpResponse = response, };
                            notificationResponse.Notifications = await jsonService.DeserializeResponse<List<Notification>>(response);
                            return notificationResponse;
                        }

                        return new NotificationsResponse { HttpResponse = response };
                    }
                    return new NotificationsResponse { HttpResponse = tokenResponse.HttpResponse };
                }

                return new NotificationsResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new NotificationsResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }

        /// <summary>
        /// Checks a product against the favorites endpoint and returns the parsed Product.
        /// </summary>
        public async Task<ProductResponse> GetCheckFavoriteProduct(string productId, string zoneId)
        {
            try
            {
                // Placeholders: {0} product id, {1} zone id, {2} current time, all formatted with
                // the invariant culture.
                var url = this.apiRoot + string.Format(CultureInfo.InvariantCulture, this.settingsService.GetSetting("CheckFavoriteProductEndPoint"), productId, zoneId, DateTime.Now);

                if (networkService.IsNetworkAvailable)
                {
                    var tokenResponse = await GetToken();
                    var token = tokenResponse.Token;

                    if (token != null)
                    {
                        var header = new Dictionary<string, string>();
                        header.Add("Authorization", string.Format("{0} {1}", token.TokenType, token.AccessToken));

                        var response = await httpClientService.GetAsync(url, header);

                        if (response.IsSuccessStatusCode)
                        {
                            var productResponse = new ProductResponse { HttpResponse = response, };
                            productResponse.Product = await jsonService.DeserializeResponse<Product>(response);
                            return productResponse;
                        }
                        // A non-success reply returns with Product null, so callers test the
                        // status before reading it.
                        return new ProductResponse { HttpResponse = response };
                    }
                    return new ProductResponse { HttpResponse = tokenResponse.HttpResponse };
                }
                return new ProductResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.RequestTimeout), };
            }
            catch (Exception)
            {
                return new ProductResponse { HttpResponse = new HttpResponseMessage(HttpStatusCode.BadRequest), };
            }
        }
        #endregion
    }
}
