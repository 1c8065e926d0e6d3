/*
 * Talks to the inventory server over REST for the handheld app: serial and EPC lookups, receiving,
 * pairing, putaway, picking, packing, pallets, delivery and stock counts. It keeps two RestSharp
 * clients in static fields. BuildAuthClient makes a client without a token from the saved host and
 * port, and Login uses it to sign in and then builds the client with the JWT that almost every
 * other call sends through. Each call builds a request on a relative route under "/Api", parses a
 * 200 reply case-insensitively into a response type, and turns other statuses and caught
 * exceptions into Success = false with a message. Fetch and BatchFunction hold the shared request
 * pattern for many of the calls. RefreshDatabase replaces the global local-data access objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Acr.UserDialogs;
using JsonDataClass;
using JsonDataClass.HHT;
using JsonDataClass.Dorvanix.V2;
using JsonDataClass.V2;
using RestSharp;
using RestSharp.Authenticators;
using Serilog;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Services
{
    public class SyncService
    {
        /// <summary>
        /// Base address shared by both clients, ending in "/Api". Each request route, such as
        /// "V2/File/UploadChunk", is resolved against it. BuildAuthClient sets it, and Login reads
        /// it again to build the signed-in client.
        /// </summary>
        public static Uri apiHhtBase;
        /// <summary>
        /// Options of the client without a token. Their ThrowOnAnyError is true, so failures on
        /// that client may arrive as exceptions, which each caller's catch turns into a failed
        /// reply.
        /// </summary>
        public static RestClientOptions restOptionsAuth;
        /// <summary>
        /// Options of the signed-in client. Every successful Login builds them again, so the
        /// authenticator always carries the token from the latest sign-in.
        /// </summary>
        public static RestClientOptions restOptions;
        /// <summary>
        /// Client without a token, used by Login and the three file-upload calls. It stays null
        /// until BuildAuthClient finds both a host and a non-zero port.
        /// </summary>
        public static RestClient restClientAuth;
        /// <summary>
        /// Signed-in client used by every other server call here. It is null until the first
        /// successful Login and is replaced on each later one. A call made before that throws
        /// inside its own try block and comes back as a failed reply carrying the exception text.
        /// </summary>
        public static RestClient restClient;

        #region Common
        /// <summary>
        /// Builds the tokenless client on the saved server address; nothing is built until both
        /// host and port are set.
        /// </summary>
        public static void BuildAuthClient()
        {
            // When the host is empty or the port is 0, no field changes, so a client built earlier
            // keeps being used.
            if (!string.IsNullOrEmpty(GlobalSettings.ServerHost) && GlobalSettings.ServerPort != 0)
            {
                // For a host value H and port 8080 this gives the address H + ":8080/Api". The
                // host must supply a scheme so that the Uri constructor gets an absolute URI.
                // Otherwise it throws UriFormatException, and this method has no catch.
                SyncService.apiHhtBase = new Uri(GlobalSettings.ServerHost + ":" + GlobalSettings.ServerPort.ToString() + "/Api");
                // MaxTimeout of 60000 ms allows each request on this client up to 60 seconds.
                SyncService.restOptionsAuth = new RestSharp.RestClientOptions(SyncService.apiHhtBase) { ThrowOnAnyError = true, MaxTimeout = 60000, ThrowOnDeserializationError = true };
                SyncService.restClientAuth = new RestSharp.RestClient(SyncService.restOptionsAuth);
            }
        }

        /// <summary>
        /// Posts the credentials and, on a successful reply, stores the token, its expiry and the
        /// returned auth header, then builds restClient with a JWT authenticator. BuildAuthClient
        /// must have built restClientAuth first. Otherwise ExecuteAsync is called on null and the
        /// caught exception comes back as the Message. Failures never change the stored token or
        /// the existing restClient.
        /// </summary>
        public static async Task<JsonAuthResponse> Login(JsonAuth authorize)
        {
            var resp = new JsonAuthResponse();

            try
            {
                // Goes out on the client without a token, with the credentials object as the JSON
                // body.
                var request = new RestRequest("V2/HHT/Authenticate/Login", Method.Post)
                    .AddJsonBody(authorize);

                var response = await restClientAuth.ExecuteAsync(request);
                // Only a 200 reply is parsed. A 200 whose body has Success false stores nothing
                // and leaves restClient as it was.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // PropertyNameCaseInsensitive lets camel-case keys such as "success" or
                    // "authHeader" fill the PascalCase properties.
                    resp = JsonSerializer.Deserialize<JsonAuthResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    if (resp.Success)
                    {
                        // The token is written to GlobalSettings before the options below are
                        // built, because the JwtAuthenticator is created from
                        // GlobalSettings.Token. Swapping the order would sign requests with the
                        // previous token.
                        GlobalSettings.HasToken = true;
                        GlobalSettings.Token = resp.AuthHeader.Token;
                        GlobalSettings.ValidTill = resp.AuthHeader.ValidTill;
                        // Other calls read LoginAuth.Location, either for its WarehouseId or as a
                        // whole object, when they build their requests. Until this line has run,
                        // those reads throw inside their try blocks.
                        GlobalVariables.LoginAuth = resp.AuthHeader;

                        // ThrowOnAnyError is false here, unlike on the client without a token, so
                        // failed requests on the signed-in client come back as status codes and
                        // ErrorMessage for the branches in each call to inspect.
                        restOptions = new RestClientOptions(apiHhtBase)
                        {
                            ThrowOnAnyError = false,
                            MaxTimeout = 60000,
                            ThrowOnDeserializationError = true,
                            Authenticator = new JwtAuthenticator(GlobalSettings.Token)
                        };
                        // From here on, every call that uses restClient sends the new token.
                        restClient = new RestClient(restOptions, null, null, false);
                    }
                }
                else if (response.StatusCode == 0)
                {
                    // A status code of 0 means no HTTP reply arrived at all, for example because
                    // of a timeout or a network failure. The user-facing text comes from the app
                    // resource "TimeoutErrorText".
                    resp.Success = false;
                    // The resource must exist. If it is missing, error stays null, the ToString
                    // call below throws, and the catch reports that exception's message instead.
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    // Any other status takes RestSharp's ErrorMessage as its text, and Message may
                    // therefore be empty for a plain error status.
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
                // Only fixed text is logged here. The exception text itself goes back to the
                // caller in resp.Message.
                Log.Error("Fatal Error");
            }

            return resp;
        }

        /// <summary>
        /// Asks the server for a file upload under the given name and returns only the reply's
        /// Message string. That string is the server's text when the call succeeds and the error or
        /// exception text when it fails, because Success is not passed back.
        /// </summary>
        public static async Task<string> BeginFileUpload(string fileName)
        {
            var resp = new JsonBatchResponse();

            try
            {
                // GET request, so fileName travels in the query string.
                var request = new RestRequest("V2/File/BeginFileUpload", Method.Get)
                .AddParameter("fileName", fileName);

                // Sent on the client without a token, like UploadChunk and EndFileUpload, so no
                // JWT header is attached.
                var response = await restClientAuth.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonBatchResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
                Log.Error("Fatal Error");
            }

            return resp.Message;
        }

        /// <summary>
        /// Posts one MediaChunk as the JSON body on the client without a token and returns the
        /// whole reply envelope. Its failure handling matches BeginFileUpload.
        /// </summary>
        public static async Task<JsonBatchResponse> UploadChunk(MediaChunk mediaChunk)
        {
            var resp = new JsonBatchResponse();

            try
            {
                var request = new RestRequest("V2/File/UploadChunk", Method.Post)
                .AddJsonBody(mediaChunk);

                var response = await restClientAuth.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonBatchResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
                Log.Error("Fatal Error");
            }

            return resp;
        }

        /// <summary>
        /// Sends the file handle, the quit flag and the byte count as query parameters on a GET.
        /// For example, quitUpload false and fileSize 2048 give
        /// "quitUpload=False&amp;fileSize=2048".
        /// </summary>
        public static async Task<JsonBatchResponse> EndFileUpload(string fileHandle, bool quitUpload, long fileSize)
        {
            var resp = new JsonBatchResponse();

            try
            {
                var request = new RestRequest("V2/File/EndFileUpload", Method.Get)
                .AddParameter("fileHandle", fileHandle)
                .AddParameter("quitUpload", quitUpload)
                .AddParameter("fileSize", fileSize);

                var response = await restClientAuth.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonBatchResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
                Log.Error("Fatal Error");
            }

            return resp;
        }

        /// <summary>
        /// Sends the app's version number to the server on the signed-in client and returns the
        /// server's reply. When no number is passed, 1 is sent.
        /// </summary>
        public static JsonDataClass.HHT.JsonResponse CheckApkVersion(int ApkVersionNum = 1)
        {
            var resp = new JsonDataClass.HHT.JsonResponse();

            try
            {
                // No method is given, so RestSharp sends this as a GET with ApkVersionNum in the
                // query string.
                var request = new RestRequest("V2/HHT/General/CheckApkVersion")
                    .AddParameter("ApkVersionNum", ApkVersionNum);

                // Execute is the blocking form, so the calling thread waits for the reply or for
                // the 60-second client timeout.
                var response = restClient.Execute(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonDataClass.HHT.JsonResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    // On 401 the status code is copied into the reply so callers can tell a
                    // rejected token apart from other failures. The text comes from the
                    // "UnauthorizeErrorText" resource, which must exist, as with the timeout text.
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                // Unlike Login and the file calls, exceptions here are not logged, only returned
                // in Message.
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }
        #endregion


        #region Check
        /// <summary>
        /// Blocking request for the count of pending orders in the warehouse of the signed-in
        /// location.
        /// </summary>
        public static JsonOrderPendingCountResponse GetPendingOrderCount()
        {
            var resp = new JsonOrderPendingCountResponse();

            try
            {
                // The warehouse id is read from LoginAuth while the request is built. Before a
                // login this throws, and the catch turns it into a failed reply.
                var request = new RestRequest("V2/Data/GetPendingOrderCount")
                    .AddParameter("WarehouseId", GlobalVariables.LoginAuth.Location.WarehouseId);

                var response = restClient.Execute(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonOrderPendingCountResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else
                {
                    // Every status other than 200, including 401 and no reply at all, reports
                    // RestSharp's ErrorMessage. There is no resource text on this path.
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Checks one serial against a receiving order. Both values go in the query string of a GET
        /// on the signed-in client.
        /// </summary>
        public static async Task<JsonDataClass.Dorvanix.V2.JsonSingleSerialResponse> CheckReceivingSerial(string serialNo, long orderId)
        {
            var resp = new JsonDataClass.Dorvanix.V2.JsonSingleSerialResponse();

            try
            {
                // Parsed with the response type from the Dorvanix V2 namespace, which is a
                // different type from the single-serial reply that GetSerialDetails uses.
                var request = new RestRequest("V2/Dorvanix/Data/CheckReceivingSerial", Method.Get)
                    .AddParameter("serialNo", serialNo)
                    .AddParameter("orderId", orderId);

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonDataClass.Dorvanix.V2.JsonSingleSerialResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Sends a PUT whose JSON body is an item master with only its id and the image string set.
        /// The image is passed through exactly as the caller gives it.
        /// </summary>
        public static async Task<ResponseMessage> UpdateSkuImage(int itemMasterId, string image)
        {
            var resp = new ResponseMessage();

            try
            {
                var request = new RestRequest("V2/Data/UpdateSkuImage", Method.Put)
                    .AddJsonBody(new JsonItemMaster
                    {
                        ItemMasterId = itemMasterId,
                        Image = image
                    });

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The reply is read as a batch response and only its Success and Message are
                    // copied, because this method returns a ResponseMessage.
                    var temp = JsonSerializer.Deserialize<JsonBatchResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    // A body holding the JSON literal null deserializes to null, which leaves resp
                    // as it was newly constructed.
                    if (temp != null)
                    {
                        resp.Success = temp.Success;
                        resp.Message = temp.Message;
                    }
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Looks up one serial on the signed-in client. Only serialNo is put on the request, and no
        /// other parameter is added.
        /// </summary>
        public static async Task<JsonDataClass.V2.JsonSingleSerialResponse> GetSerialDetails(string serialNo, bool isPallet = false, bool isReceived = false, bool isIssued = false)
        {
            var resp = new JsonDataClass.V2.JsonSingleSerialResponse();

            try
            {
                var request = new RestRequest("V2/Data/GetSerialDetails", Method.Get)
                    .AddParameter("serialNo", serialNo);

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonDataClass.V2.JsonSingleSerialResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Blocking form of QuerySerialAsync, with the same route, query parameter and status
        /// handling. It holds the calling thread until the reply arrives or the client times out.
        /// </summary>
        public static JsonSerialQueryResponse QuerySerial(string serial)
        {
            var resp = new JsonSerialQueryResponse();

            try
            {
                // The query key is "Serial" with a capital S, matching the async form.
                var request = new RestRequest("V2/Dorvanix/Data/QuerySerial", Method.Get)
                    .AddParameter("Serial", serial);

                var response = restClient.Execute(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSerialQueryResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Awaited form of QuerySerial. It treats 401, no reply (status 0) and other statuses the
        /// same way.
        /// </summary>
        public static async Task<JsonSerialQueryResponse> QuerySerialAsync(string serial)
        {
            var resp = new JsonSerialQueryResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/Data/QuerySerial", Method.Get)
                    .AddParameter("Serial", serial);

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSerialQueryResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }
        #endregion

        #region Receiving
        /// <summary>
        /// Lists the receiving orders of the signed-in warehouse, filtered by the type and the
        /// unpair flag, which are sent as query parameters.
        /// </summary>
        public static async Task<JsonOrdersResponse> GetReceivingOrders(string type = null, bool IsUnpair = false)
        {
            var resp = new JsonOrdersResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/Receiving/GetReceivingOrders", Method.Get)
                            .AddParameter("warehouseId", GlobalVariables.LoginAuth.Location.WarehouseId)
                            .AddParameter("type", type)
                            .AddParameter("IsUnpair", IsUnpair);

                // There is no status-0 branch in this method, so a timeout falls to the last
                // branch and reports ErrorMessage rather than the timeout resource text.
                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonOrdersResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Fetches the item lines of one receiving order for the given type. The order id is a
        /// ulong here, whereas CheckReceivingSerial and UpdateReceivingOrder take a long.
        /// </summary>
        public static async Task<JsonSkuResponse> GetReceivingDetails(ulong orderId, string type)
        {
            var resp = new JsonSkuResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/Receiving/GetReceivingDetails", Method.Get)
                    .AddParameter("OrderId", orderId)
                    .AddParameter("Type", type);

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSkuResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Fetches the paired lines of one receiving order, using the same handling of 401 and
        /// status 0 as GetReceivingDetails.
        /// </summary>
        public static async Task<JsonSkuResponse> GetPairedDetails(ulong orderId)
        {
            var resp = new JsonSkuResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/Receiving/GetPairedDetails", Method.Get)
                    .AddParameter("OrderId", orderId);

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSkuResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Fetches the paired serials under one detail line, with DetailId in the query string.
        /// </summary>
        public static async Task<JsonSerialResponse> GetPairedSerials(ulong detailId)
        {
            var resp = new JsonSerialResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/Receiving/GetPairedSerials", Method.Get)
                    .AddParameter("DetailId", detailId);

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSerialResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Fetches the lines of several receiving orders in one PUT, sending the ids as a single
        /// comma-joined string together with the unpair flag.
        /// </summary>
        public static async Task<JsonDetailResponse> GetMultiReceivingOrderDetails(long[] orderIdList, bool isunpair = false)
        {
            var resp = new JsonDetailResponse();

            try
            {
                // string.Join turns the ids [12, 15] into "12,15", and an empty array into "". A
                // null array throws inside the try and comes back as a failed reply.
                var request = new RestRequest("V2/Dorvanix/Receiving/GetMultiReceivingOrderDetails", Method.Put)
                    .AddJsonBody(new JsonOrderQuery
                    {
                        Orders = string.Join(",", orderIdList).ToString(),
                        IsUnpair = isunpair
                    });

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonDetailResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Blocking check of read EPC tags against receiving. The EPC list is the request body of a
        /// GET on the signed-in client.
        /// </summary>
        public static JsonSkuResponse CheckEpcReceivingStatus(List<string> epcList)
        {
            var resp = new JsonSkuResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/Receiving/CheckEpcReceivingStatus", Method.Get)
                    .AddBody(epcList);

                // Every status other than 200 reports ErrorMessage here, whereas the async form
                // below gives resource texts for 401 and no reply.
                var response = restClient.Execute(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSkuResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Awaited form of CheckEpcReceivingStatus, with the same route and body, plus the 401 and
        /// status-0 branches.
        /// </summary>
        public static async Task<JsonSkuResponse> CheckEpcReceivingStatusAsync(List<string> epcList)
        {
            var resp = new JsonSkuResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/Receiving/CheckEpcReceivingStatus", Method.Get)
                    .AddBody(epcList);

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSkuResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Posts one detail line of a receiving order for pairing as a PUT. The body holds the
        /// signed-in warehouse id, the order id and that single line.
        /// </summary>
        public static async Task<JsonDataClass.Dorvanix.V2.JsonResponse> UpdateFactoryPairing(ulong orderId, JsonSKU detail)
        {
            var resp = new JsonDataClass.Dorvanix.V2.JsonResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/Receiving/UpdateFactoryPairing", Method.Put);
                var data = new JsonFactoryReceivingPosting { WarehouseId = GlobalVariables.LoginAuth.Location.WarehouseId, OrderId = orderId };
                // Each call sends exactly one line, so several lines need several calls.
                data.Details.Add(detail);
                request = request.AddJsonBody(data);
                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonDataClass.Dorvanix.V2.JsonResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Same body as UpdateFactoryPairing (warehouse id, order id and one line) but sent to the
        /// unpair route. Its reply handling is identical.
        /// </summary>
        public static async Task<JsonDataClass.Dorvanix.V2.JsonResponse> UpdateFactoryUnpair(ulong orderId, JsonSKU detail)
        {
            var resp = new JsonDataClass.Dorvanix.V2.JsonResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/Receiving/UpdateFactoryUnpair", Method.Put);
                var data = new JsonFactoryReceivingPosting { WarehouseId = GlobalVariables.LoginAuth.Location.WarehouseId, OrderId = orderId };
                data.Details.Add(detail);
                request = request.AddJsonBody(data);
                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonDataClass.Dorvanix.V2.JsonResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// The label templates of the serials, one per serial; printing marks them as printed.
        /// </summary>
        public static async Task<JsonItemPrintListResp> GetPrintingTemplate(string type, List<JsonItemSerial> serialList, bool isPrint)
        {
            // This is a POST, so the type and isPrint flags are added as query parameters to keep
            // them in the URL while the serial list is the JSON body. bool.ToString gives "True"
            // or "False".
            return await Fetch<JsonItemPrintListResp>(new RestRequest("V2/Dorvanix/Print/GetPrintingTemplate", Method.Post)
                .AddQueryParameter("type", type)
                .AddQueryParameter("isPrint", isPrint.ToString())
                .AddJsonBody(serialList));
        }

        /// <summary>
        /// Posts the serials received against one order. The body carries the whole signed-in
        /// Location object, not only its warehouse id, together with the order id and the pairing
        /// flag.
        /// </summary>
        public static async Task<JsonBatchResponse> UpdateReceivingOrder(List<JsonItemSerial> serialList, long orderId, bool IsPairing = false)
        {
            var resp = new JsonBatchResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/Receiving/UpdateReceivingOrder", Method.Post)
                    .AddJsonBody(new JsonItemSerialList
                    {
                        Warehouse = GlobalVariables.LoginAuth.Location,
                        ItemSerialList = serialList,
                        OrderId = orderId,
                        IsPairing = IsPairing
                    });

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonBatchResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    // The fallback text names the status. For example, a 500 gives "Error on
                    // submission. Code ： InternalServerError Message : " followed by RestSharp's
                    // ErrorMessage, because HttpStatusCode.ToString returns the enum name.
                    resp.Message = "Error on submission. Code ： " + response.StatusCode.ToString() +
                        " Message : " + response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }
        #endregion

        #region Putaway
        /// <summary>
        /// The serials of the tags read; tags the server does not know, or that cannot be put away,
        /// come back in InvalidSerialNos.
        /// </summary>
        public static async Task<JsonItemSerialResponse> GetSerialByEpcList(List<string> epcList, bool isPutaway = false)
        {
            // The isPutaway flag goes in the query string as "True" or "False", and the EPC list
            // goes in the request body.
            return await Fetch<JsonItemSerialResponse>(new RestRequest("V2/Dorvanix/Data/GetSerialByEpcList", Method.Get)
                .AddQueryParameter("isPutaway", isPutaway.ToString())
                .AddBody(epcList));
        }

        public static async Task<JsonItemSerialResponse> GetMultiReceivingOrderSerials(List<string> orderList, bool isReceiving = false, bool isPutaway = false)
        {
            // Fetches serials for several receiving orders. The order list is the body and the two
            // flags are query parameters. The reply is handled by Fetch, so any status other than
            // 200 reports ErrorMessage.
            return await Fetch<JsonItemSerialResponse>(new RestRequest("V2/Dorvanix/Receiving/GetMultiReceivingOrderSerials", Method.Get)
                .AddQueryParameter("isReceiving", isReceiving.ToString())
                .AddQueryParameter("isPutaway", isPutaway.ToString())
                .AddBody(orderList));
        }

        /// <summary>
        /// The serials of the receiving orders still to receive, for the items of the given lines.
        /// </summary>
        public static async Task<JsonItemSerialResponse> GetMultiReceivingOrderSerialsByCode(List<string> orderList, List<JsonItemOrderDetails> details)
        {
            // The orders travel joined in the query string, for example "R1,R2", while the body is
            // the list of ItemMasterCode values taken from the lines in their given order.
            // Duplicate codes are sent as they are.
            return await Fetch<JsonItemSerialResponse>(new RestRequest("V2/Dorvanix/Receiving/GetMultiReceivingOrderSerialsByCode", Method.Get)
                .AddQueryParameter("orders", string.Join(",", orderList))
                .AddBody(details.Select(x => x.ItemMasterCode).ToList()));
        }

        public static async Task<JsonItemSerialResponse> GetMultiDiscrepancyOrderSerials(List<string> orderList, bool isPutaway = false)
        {
            // Same shape as GetMultiReceivingOrderSerials but on the discrepancy route, with only
            // the isPutaway flag in the query string.
            return await Fetch<JsonItemSerialResponse>(new RestRequest("V2/Dorvanix/Discrepancy/GetMultiDiscrepancyOrderSerials", Method.Get)
                .AddQueryParameter("isPutaway", isPutaway.ToString())
                .AddBody(orderList));
        }

        /// <summary>
        /// The bin of the warehouse at a "rack-level" location.
        /// </summary>
        public static async Task<JsonItemLocationResponse> GetBinLocationByLoc(string location)
        {
            // Both values are query parameters of the GET. The warehouse comes from the signed-in
            // location.
            return await Fetch<JsonItemLocationResponse>(new RestRequest("V2/Dorvanix/Data/GetBinLocationByLoc", Method.Get)
                .AddParameter("warehouseId", GlobalVariables.LoginAuth.Location.WarehouseId)
                .AddParameter("location", location));
        }

        public static async Task<JsonItemSerialResponse> GetSerialByLoc(string serial, bool isPallet, bool isReceived, bool isIssued, bool isActive, bool isPicked)
        {
            // Every flag is sent on each call, so the server always receives all five flag values
            // alongside the serial and the warehouse id.
            return await Fetch<JsonItemSerialResponse>(new RestRequest("V2/Dorvanix/Data/GetSerialByLoc", Method.Get)
                .AddParameter("warehouseId", GlobalVariables.LoginAuth.Location.WarehouseId)
                .AddParameter("serial", serial)
                .AddParameter("isPallet", isPallet)
                .AddParameter("isReceived", isReceived)
                .AddParameter("isIssued", isIssued)
                .AddParameter("isActive", isActive)
                .AddParameter("isPicked", isPicked));
        }

        public static async Task<ResponseMessage> UpdateSerialBin(List<JsonItemSerial> serialList, string binCode)
        {
            // Posts to "V2/Dorvanix/Putaway/UpdateSerialBin" through BatchFunction. The body holds
            // the warehouse, serialList and binCode, plus the value-type entries that
            // BatchFunction always includes.
            return BatchFunction("Putaway", "UpdateSerialBin", Method.Post, serialList: serialList, binCode: binCode);
        }

        public static async Task<ResponseMessage> UpdateDeliveryOrderSerialBin(List<JsonItemSerial> serialList, string binCode)
        {
            // Same body as UpdateSerialBin, sent to the Putaway route for delivery-order serials.
            return BatchFunction("Putaway", "UpdateDeliveryOrderSerialBin", Method.Post, serialList: serialList, binCode: binCode);
        }

        public static async Task<ResponseMessage> UpdateDiscrepancyOrderSerialBin(List<JsonItemSerial> serialList, string binCode)
        {
            // Same body as UpdateSerialBin, sent to the Putaway route for discrepancy-order
            // serials.
            return BatchFunction("Putaway", "UpdateDiscrepancyOrderSerialBin", Method.Post, serialList: serialList, binCode: binCode);
        }

        /// <summary>
        /// The serials the server holds in a bin of the signed-in warehouse, for a stock take of the type.
        /// </summary>
        public static async Task<JsonItemSerialResponse> GetAllSerialsByBin(string type, string binCode)
        {
            // The warehouse id, type and bin code all go in the query string of the GET.
            return await Fetch<JsonItemSerialResponse>(new RestRequest("V2/Dorvanix/StockCount/GetAllSerialsByBin", Method.Get)
                .AddParameter("warehouseId", GlobalVariables.LoginAuth.Location.WarehouseId)
                .AddParameter("type", type)
                .AddParameter("binCode", binCode));
        }

        /// <summary>
        /// Sends a request on the signed-in client and reads its reply as the given envelope.
        /// </summary>
        private static async Task<T> Fetch<T>(RestRequest request) where T : JsonBaseResponse, new()
        {
            // The new() constraint supplies an empty envelope, which is returned with Success
            // false and a message when the request fails or throws.
            var resp = new T();

            try
            {
                // Always sent on the signed-in client, so callers of Fetch need a prior successful
                // Login.
                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Only a 200 is parsed into T.
                    resp = JsonSerializer.Deserialize<T>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else
                {
                    // There are no separate texts for 401 or for no reply: every status other than
                    // 200 takes RestSharp's ErrorMessage, and StatusCode is not copied into the
                    // envelope.
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }
        #endregion

        #region Picking

        public static async Task<JsonItemOrdersResponse> GetAllPickingOrders()
        {
            return new JsonItemOrdersResponse();
        }

        public static async Task<JsonItemOrdersResponse> GetAllPickingOrdersByLoc(bool isTransfer = false, bool isPicked = false, bool isPacked = false, bool IsUnpick = false)
        {
            return new JsonItemOrdersResponse();
        }

        public static async Task<JsonItemOrderDetailsResponse> GetPickingOrderDetails(long orderId)
        {
            return new JsonItemOrderDetailsResponse();
        }

        /// <summary>
        /// The lines of the picking order for the items of the given lines, with what is still to pick.
        /// </summary>
        public static async Task<JsonItemOrderDetailsResponse> GetPickingOrderDetailsBySku(string orderNo, List<JsonItemOrderDetails> details)
        {
            // The order number goes in the query string and the body is the list of item codes
            // taken from the given lines. The reply is read by Fetch.
            return await Fetch<JsonItemOrderDetailsResponse>(new RestRequest("V2/Dorvanix/Picking/GetPickingOrderDetailsBySku", Method.Get)
                .AddQueryParameter("orderNo", orderNo)
                .AddBody(details.Select(x => x.ItemMasterCode).ToList()));
        }

        /// <summary>
        /// The serials of the warehouse that can be picked for the items of the given lines.
        /// </summary>
        public static async Task<JsonItemSerialResponse> GetPickingOrderSerialsBySku(string orderNo, List<JsonItemOrderDetails> details)
        {
            // Same request shape as GetPickingOrderDetailsBySku on the serials route: the order
            // number in the query string and item codes in the body.
            return await Fetch<JsonItemSerialResponse>(new RestRequest("V2/Dorvanix/Picking/GetPickingOrderSerialsBySku", Method.Get)
                .AddQueryParameter("orderNo", orderNo)
                .AddBody(details.Select(x => x.ItemMasterCode).ToList()));
        }

        public static async Task<JsonItemSerialResponse> GetPickingOrderSerials(string orderNo, bool isPicked)
        {
            return new JsonItemSerialResponse();
        }

        public static async Task<JsonItemSerialResponse> GetMultiPickingOrderSerials(List<string> orderList, bool isPicked = false, bool isPacked = false, bool isIssued = false)
        {
            // All three flags go in the query string as "True" or "False", and the order numbers
            // form the body.
            return await Fetch<JsonItemSerialResponse>(new RestRequest("V2/Dorvanix/Picking/GetMultiPickingOrderSerials", Method.Get)
                .AddQueryParameter("isPicked", isPicked.ToString())
                .AddQueryParameter("isPacked", isPacked.ToString())
                .AddQueryParameter("isIssued", isIssued.ToString())
                .AddBody(orderList));
        }

        public static async Task<ResponseMessage> CreateTransferPicking(List<JsonItemSerial> serialList, JsonLocation destinationLoc, JsonLocation subWarehouse, JsonType Type)
        {
            return new ResponseMessage();
        }

        public static async Task<ResponseMessage> UpdatePickingOrder(List<JsonItemSerial> serialList, string orderNo, List<long> details, bool IsSerial)
        {
            return new ResponseMessage();
        }

        public static async Task<ResponseMessage> UpdatePickingSerial(List<JsonItemSerial> serialList, string orderNo)
        {
            // Posts to "V2/Dorvanix/Picking/UpdatePickingSerial" with the serial list and order
            // number, plus the warehouse and the value-type defaults that BatchFunction adds.
            return BatchFunction("Picking", "UpdatePickingSerial", Method.Post, serialList: serialList, orderNo: orderNo);
        }
        #endregion

        #region Packing & Pallet
        public static async Task<ResponseMessage> CreatePacking(List<JsonItemSerial> serialList)
        {
            // Only serialList is given, so the body still holds the warehouse, that list, and the
            // value-type entries qty 0, labelQty 0 and the false flags.
            return BatchFunction("Packing", "CreatePacking", Method.Post, serialList: serialList);
        }

        public static async Task<ResponseMessage> UpdatePacking(List<JsonItemSerial> serialList, string packSerial)
        {
            return new ResponseMessage();
        }

        public static async Task<ResponseMessage> CreatePallet(List<JsonItemSerial> serialList)
        {
            return new ResponseMessage();
        }

        public static async Task<ResponseMessage> UpdatePallet(List<JsonItemSerial> serialList, string palletSerial = null, bool isPalletize = false)
        {
            // The pallet serial is sent under the body key "serial". When it is null that key is
            // left out, while isPalletize is always sent.
            return BatchFunction("Pallet", "UpdatePallet", Method.Post, serialList: serialList, serial: palletSerial, isPalletize: isPalletize);
        }

        public static async Task<ResponseMessage> CreateSplitSerial(string serial, int qty, int labelQty, JsonUomModel selectedUom, bool isPairing, string pairingserial = null)
        {
            // The int qty widens to BatchFunction's decimal parameter, so 10 is sent as 10. A null
            // pairing serial drops the "pairingSerial" key, while isPairing is always present.
            return BatchFunction("Serial", "CreateSplitSerial", Method.Post, serial: serial, qty: qty, labelQty: labelQty, selectedUom: selectedUom, isPairing: isPairing, pairingSerial: pairingserial);
        }

        public static async Task<ResponseMessage> UpdateMergeSerial(List<JsonItemSerial> serialList, string serial)
        {
            // Posts the serials to merge together with the target serial, which is sent under the
            // body key "serial", to the Serial route.
            return BatchFunction("Serial", "UpdateMergeSerial", Method.Post, serialList: serialList, serial: serial);
        }
        #endregion

        #region Loan
        public static async Task<ResponseMessage> CreateLoan(List<JsonItemSerial> serialList, JsonLocation destinationLoc, string remark)
        {
            return new ResponseMessage();
        }

        public static async Task<ResponseMessage> UpdateLoan(List<JsonItemSerial> serialList, JsonLocation destinationLoc)
        {
            return new ResponseMessage();
        }
        #endregion

        #region Delivery
        public static async Task<JsonItemOrdersResponse> GetAllDeliveryOrdersByLoc(bool isIssuance = false, bool isTransfer = false, bool isReceiving = false, bool isPutaway = false, bool isDeliver = false)
        {
            return new JsonItemOrdersResponse();
        }

        public static async Task<JsonItemSerialResponse> GetMultiDeliveryOrderSerials(List<string> orderList, bool isReceiving = false, bool isPutaway = false)
        {
            // Same shape as GetMultiReceivingOrderSerials on the delivery route: the order list as
            // the body and the two flags as query parameters.
            return await Fetch<JsonItemSerialResponse>(new RestRequest("V2/Dorvanix/Delivery/GetMultiDeliveryOrderSerials", Method.Get)
                .AddQueryParameter("isReceiving", isReceiving.ToString())
                .AddQueryParameter("isPutaway", isPutaway.ToString())
                .AddBody(orderList));
        }

        public static async Task<ResponseMessage> UpdateDeliveryOrderByDoc(string orderNo)
        {
            return new ResponseMessage();
        }

        /// <summary>
        /// Issues the scanned serials of the delivery orders, with the dispatch details.
        /// </summary>
        public static async Task<ResponseMessage> UpdateDeliveryOrderBySerials(List<JsonItemSerial> serialList, JsonMobileIssuanceDetails issuanceDetail)
        {
            // The dispatch details go in the body under "issuanceDetail", next to the serial list
            // and the signed-in warehouse.
            return BatchFunction("Delivery", "UpdateDeliveryOrderBySerials", Method.Post, serialList: serialList, issuanceDetail: issuanceDetail);
        }

        public static async Task<ResponseMessage> CompleteDeliveryOrderByDoc(string orderNo, string signature, string image = null)
        {
            return new ResponseMessage();
        }

        public static async Task<ResponseMessage> UpdateMarkSoldBySerials(List<JsonItemSerial> serialList)
        {
            return new ResponseMessage();
        }

        public static async Task<ResponseMessage> UpdateSalesReturnBySerials(List<JsonItemSerial> serialList)
        {
            return new ResponseMessage();
        }

        public static async Task<ResponseMessage> RegisterSerial(List<JsonItemSerial> serialList)
        {
            return new ResponseMessage();
        }

        public static async Task<ResponseMessage> UpdatePelvilixSerialBin(List<JsonItemSerial> serialList)
        {
            return new ResponseMessage();
        }
        #endregion

        #region Disposing
        public static async Task<JsonItemOrdersResponse> GetAllDisposalOrdersByLoc()
        {
            return new JsonItemOrdersResponse();
        }

        public static async Task<JsonReasonListResp> GetDisposalReasons()
        {
            return new JsonReasonListResp();
        }

        public static async Task<JsonItemSerialResponse> GetDisposalOrderSerials(string orderNo)
        {
            return new JsonItemSerialResponse();
        }

        public static async Task<ResponseMessage> CreateDisposalOrder(List<JsonItemSerial> serialList, string reason)
        {
            return new ResponseMessage();
        }

        public static async Task<ResponseMessage> UpdateDisposalOrder(string orderNo, List<JsonItemSerial> serialList)
        {
            return new ResponseMessage();
        }
        #endregion

        #region FFF
        /// <summary>
        /// Blocking check of read EPC tags for a stock count, with the list as the body of a GET
        /// and a short per-request timeout.
        /// </summary>
        public static JsonSkuResponse CheckStockCountEpc(List<string> epcList)
        {
            var resp = new JsonSkuResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/StockCount/CheckStockCountEpc", Method.Get);
                // This request timeout of 5 seconds replaces the client's 60-second limit for this
                // call only. A slow server therefore fails here quickly, and the failure is
                // reported through the last branch with ErrorMessage.
                request.Timeout = TimeSpan.FromMilliseconds(5000);
                request.AddBody(epcList);

                // Every status other than 200 takes ErrorMessage, including the no-reply case that
                // follows a timeout.
                var response = restClient.Execute(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSkuResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        /// <summary>
        /// Awaited form of CheckStockCountEpc on the same route. It has no per-request timeout, so
        /// the client's 60 seconds apply, and it gives resource texts for 401 and no reply.
        /// </summary>
        public static async Task<JsonSkuResponse> CheckStockCountEpcAsync(List<string> epcList)
        {
            var resp = new JsonSkuResponse();

            try
            {
                var request = new RestRequest("V2/Dorvanix/StockCount/CheckStockCountEpc", Method.Get)
                            .AddBody(epcList);

                var response = await restClient.ExecuteAsync(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSkuResponse>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    resp.Success = false;
                    resp.StatusCode = response.StatusCode;
                    _ = Application.Current.Resources.TryGetValue("UnauthorizeErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else if (response.StatusCode == 0)
                {
                    resp.Success = false;
                    _ = Application.Current.Resources.TryGetValue("TimeoutErrorText", out var error);
                    resp.Message = error.ToString();
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }
        #endregion

        #region Sync
        public static async Task<JsonDefaultResponse> GetLatestUpdateTime()
        {
            return new JsonDefaultResponse();
        }

        public async Task<JsonItemSerialResponse> SyncAllSerials()
        {
            return new JsonItemSerialResponse();
        }

        public static async Task<JsonSyncResponse> SyncSkuBarcode(bool fullSync = false)
        {
            return new JsonSyncResponse();
        }

        public static async Task<JsonSyncResponse> SyncItemMaster(bool fullSync = false)
        {
            return new JsonSyncResponse();
        }

        public async Task<JsonTypeResponse> SyncTransferTypes()
        {
            return new JsonTypeResponse();
        }

        public async Task<JsonTypeResponse> SyncAdjustmentTypes()
        {
            return new JsonTypeResponse();
        }
        #endregion

        #region Stock Take
        public static async Task<ResponseMessage> UpdateInventory(List<JsonItemSerial> serialList, string remark)
        {
            // Posts the counted serials and a remark to "V2/Dorvanix/StockCount/UpdateInventory"
            // through BatchFunction.
            return BatchFunction("StockCount", "UpdateInventory", Method.Post, serialList: serialList, remark: remark);
        }

        public static async Task<JsonReasonListResp> GetAdjustmentTypes()
        {
            return new JsonReasonListResp();
        }

        public static async Task<ResponseMessage> CreateStockAdjustment(List<JsonItemSerial> serialList, JsonType reason, JsonLocation subwareHouse)
        {
            return new ResponseMessage();
        }
        #endregion

        #region Batch
        /// <summary>
        /// Shared blocking poster for most update calls. The route is "V2/Dorvanix/" +
        /// controllerKey + "/" + apiKey, so ("Putaway", "UpdateSerialBin") gives
        /// "V2/Dorvanix/Putaway/UpdateSerialBin". The body is a dictionary filtered on null values.
        /// The value-type entries (qty, labelQty, isPalletize, isPairing, isSerial, isNew) are
        /// boxed and never null, so they are always sent, with defaults such as 0 and false. The
        /// warehouse entry is dropped only when the signed-in Location is null.
        /// </summary>
        private static ResponseMessage BatchFunction(string controllerKey,
                                                     string apiKey,
                                                     Method method,
                                                     JsonItemSerial itemSerial = null,
                                                     List<JsonItemSerial> serialList = null,
                                                     string orderNo = null,
                                                     string binCode = null,
                                                     string serial = null,
                                                     decimal qty = 0,
                                                     int labelQty = 0,
                                                     bool isPalletize = false,
                                                     string reason = null,
                                                     JsonItemOrderDetails detail = null,
                                                     bool isPairing = false,
                                                     string stockCountType = null,
                                                     JsonLocation destinationLoc = null,
                                                     string remark = null,
                                                     string signature = null,
                                                     string image = null,
                                                     JsonItemMaster master = null,
                                                     JsonUomModel selectedUom = null,
                                                     string pairingSerial = null,
                                                     bool IsSerial = false,
                                                     List<long> details = null,
                                                     JsonType type = null,
                                                     JsonLocation subWarehouse = null,
                                                     List<JsonItemSerial> wrongSerialList = null,
                                                     bool isNew = false,
                                                     JsonMobileIssuanceDetails issuanceDetail = null)
        {
            var resp = new ResponseMessage();

            try
            {
                // Only what the caller gave goes into the body, with the warehouse signed in to.
                var body = new Dictionary<string, object>
                {
                    ["warehouse"] = GlobalVariables.LoginAuth.Location,
                    ["itemSerial"] = itemSerial, ["serialList"] = serialList, ["orderNo"] = orderNo, ["binCode"] = binCode,
                    ["serial"] = serial, ["qty"] = qty, ["labelQty"] = labelQty, ["isPalletize"] = isPalletize, ["reason"] = reason,
                    ["detail"] = detail, ["isPairing"] = isPairing, ["stockCountType"] = stockCountType, ["destinationLoc"] = destinationLoc,
                    ["remark"] = remark, ["signature"] = signature, ["image"] = image, ["master"] = master, ["selectedUom"] = selectedUom,
                    ["pairingSerial"] = pairingSerial, ["isSerial"] = IsSerial, ["details"] = details, ["type"] = type,
                    ["subWarehouse"] = subWarehouse, ["wrongSerialList"] = wrongSerialList, ["isNew"] = isNew, ["issuanceDetail"] = issuanceDetail
                }.Where(x => x.Value != null).ToDictionary(x => x.Key, x => x.Value);
                // AddJsonBody serializes the dictionary, so its keys become the JSON property
                // names exactly as written, for example "serialList" and "binCode".
                var request = new RestRequest("V2/Dorvanix/" + controllerKey + "/" + apiKey, method).AddJsonBody(body);

                // Execute blocks the calling thread until the reply arrives or the 60-second
                // client timeout passes.
                var response = restClient.Execute(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // A 200 is parsed straight into ResponseMessage. Non-200 statuses and
                    // exceptions fill in Success false and a message, just as Fetch does.
                    resp = JsonSerializer.Deserialize<ResponseMessage>(response.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }

        private static ResponseMessage SubmitBatchStockTake(List<JsonScannedSerial> serialList, string virtualZone)
        {
            return new ResponseMessage();
        }
        #endregion

        #region Offline Feature
        /// <summary>
        /// Starts the local data over: the tables are rebuilt and the kept locations emptied.
        /// </summary>
        public void StartSync()
        {
            RefreshDatabase();
        }

        /// <summary>
        /// Replaces every global local-data access object with a new instance and then purges all
        /// stored locations.
        /// </summary>
        public static void RefreshDatabase()
        {
            // The connection object is replaced first, before the access objects that follow are
            // created.
            GlobalVariables.DBConn = new DBConn();
            GlobalVariables.BarcodeDb = new ItemBarcodeAccess();
            GlobalVariables.ItemModelDb = new ItemModelAccess();
            GlobalVariables.ItemTypeDb = new ItemTypeAccess();
            GlobalVariables.ItemUomDb = new ItemUomAccess();
            GlobalVariables.BinDb = new ItemBinAccess();
            GlobalVariables.AisleBinDb = new ItemAisleBinAccess();
            GlobalVariables.StorageBinDb = new ItemStorageBinAccess();
            GlobalVariables.BinQtyDb = new ItemBinQtyAccess();
            GlobalVariables.LocationDb = new ItemLocationAccess();
            GlobalVariables.WarehouseDb = new WarehouseAccess();
            GlobalVariables.LocationQtyDb = new ItemLocationQtyAccess();
            GlobalVariables.StockCountItemDb = new StockCountItemDataAccess();
            GlobalVariables.StockCountSNItemDb = new StockCountSNItemDataAccess();
            GlobalVariables.BlindStockCountSNItemDb = new BlindStockCountSNItemDataAccess();
            GlobalVariables.StockGroupDb = new StockGroupAccess();
            GlobalVariables.ItemDb = new ItemDataAccess();
            GlobalVariables.CaseDb = new DeliveryRequestAccess();
            GlobalVariables.CustomerDb = new CustomerDataAccess();
            GlobalVariables.SupplierDb = new SupplierDataAccess();
            GlobalVariables.DeliveryOrderDb = new DeliveryOrderDataAccess();
            GlobalVariables.InvoiceDb = new InvoiceDataAccess();
            GlobalVariables.GrnDb = new GrnDataAccess();
            GlobalVariables.SalesOrderDb = new SalesOrderDataAccess();
            GlobalVariables.TransactionDb = new TransactionDataAccess();
            GlobalVariables.RepairReasonDb = new RepairReasonAccess();
            GlobalVariables.WriteOffReasonDb = new WriteOffReasonAccess();
            GlobalVariables.UserDb = new UserAccess();
            GlobalVariables.UserMapDb = new UserMapAccess();
            GlobalVariables.WarehouseMapDb = new WarehouseMapAccess();

            // The purge runs only after every access object has been replaced, so it works through
            // the new LocationDb instance.
            GlobalVariables.LocationDb.DeleteAllItemsPurge();
        }

        /// <summary>
        /// Deletes the locally kept adjustment types, item master, SKU barcodes and transfer types
        /// through one RealmHelper instance, one set after another.
        /// </summary>
        private static void ClearDatabase()
        {
            var realmHelper = new RealmHelper();

            realmHelper.DeleteAdjustmentTypes();
            realmHelper.DeleteItemMaster();
            realmHelper.DeleteSkuBarcode();
            realmHelper.DeleteTransferTypes();
        }
        #endregion
    }
}
