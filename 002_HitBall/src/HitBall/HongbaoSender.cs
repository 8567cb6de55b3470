/*
 * Sends signed requests to the reward server over HTTP and routes each reply to a success or
 * failure callback. A request is signed first, then serialized to JSON, Base64-encoded and posted.
 * The reply is parsed into the response type. Success needs both error 0 and a valid sign. Every
 * other outcome, including any exception, goes to the failure callback. SendToServer blocks until
 * the reply arrives. SendToServerSync writes the body and then waits for the reply on an
 * asynchronous callback.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace HitBall
{
    class Encoder
    {
        /// <summary>
        /// Returns the MD5 of the string's bytes in the given encoding as 32 lowercase hex
        /// characters, two per byte. For example, byte 0x0A becomes "0a".
        /// </summary>
        public static string EncodeMD5(string code, string code_type = "UTF-8")
        {
            string str = "";
            using (MD5 md5 = MD5.Create())
            {
                byte[] bytes = Encoding.GetEncoding(code_type).GetBytes(code);
                byte[] hash = md5.ComputeHash(bytes);
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    stringBuilder.Append(hash[i].ToString("x2"));
                }

                str = stringBuilder.ToString();
            }
            return str;
        }

        public static string EncodeBase64(string code, string code_type = "UTF-8")
        {
            string str = "";
            // The encoding lookup is outside the try, so an unknown encoding name throws to the
            // caller.
            byte[] bytes = Encoding.GetEncoding(code_type).GetBytes(code);
            try
            {
                str = Convert.ToBase64String(bytes);
            }
            catch
            {
                // If conversion throws, the input is returned unencoded.
                str = code;
            }
            return str;
        }
    }

    public abstract class HongbaoSender
    {
        /// <summary>
        /// True only on a mobile platform with test mode enabled and a channel name containing
        /// "hongbao".
        /// </summary>
        public static bool isTest => Application.isMobilePlatform && GameCtrl.isTestEnabled && PlatformUtils.GetChannel().Contains("hongbao");
        static string server => Environment.GetEnvironmentVariable("HITBALL_SERVER");
        /// <summary>
        /// When HITBALL_SERVER is set, only the path of the request's own URL is kept and is
        /// appended to that server. A trailing slash on the server is trimmed so the join has a
        /// single slash.
        /// </summary>
        static string Url(string url) => string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new Uri(url).AbsolutePath;

        /// <summary>
        /// Writing the body happens on the calling thread. The reply is handled in the
        /// BeginGetResponse callback, so act and actFail run after this method may already have
        /// returned.
        /// </summary>
        public static void SendToServerSync<TReq, TRes>(TReq request, Action<TRes> act, Action<TRes> actFail, int timeout = 1000) where TReq : HongbaoRequest where TRes : HongbaoResponse<TReq>, new()
        {
            // The sign must be set before ToJson so that it is included in the body.
            request.CalcSign();

            string json = JsonUtility.ToJson(request);
            Debug.Log(json);
            // The body is the Base64 text of the JSON, sent as UTF-8 bytes.
            json = Encoder.EncodeBase64(json);
            byte[] data = Encoding.UTF8.GetBytes(json);
            Debug.Log($"SendToServer {request.url}");

            var httpWebRequest = WebRequest.Create(Url(request.url)) as HttpWebRequest;
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.ContentLength = data.Length;
            httpWebRequest.Method = "POST";
            httpWebRequest.Timeout = timeout;
            try
            {
                {
                    var dataStream = httpWebRequest.GetRequestStream();
                    dataStream.Write(data, 0, data.Length);
                    dataStream.Close();
                    Debug.Log($"写入数据");
                    httpWebRequest.BeginGetResponse((asyncResult) =>
                    {
                        Debug.Log($"发送的数据接收到了响应");
                        HttpWebResponse response = null;
                        try
                        {
                            response = httpWebRequest.EndGetResponse(asyncResult) as HttpWebResponse;
#pragma warning disable 0618
                            StreamReader reader = new StreamReader(response.GetResponseStream());

#pragma warning restore 0618
                            string responseData = reader.ReadToEnd(); //将响应数据转化为字符串
                            reader.Close();
                            Debug.Log($"发送的数据接收到了响应: {responseData}");
                            var resData = JsonUtility.FromJson<TRes>(responseData);
                            // A non-zero error skips the sign check and goes straight to failure
                            // with the parsed reply.
                            if (resData.error == 0)
                            {
                                if (resData.isSignValid(request))
                                {
                                    Debug.Log($"发送的数据接收到了响应: 处理完成");
                                    act?.Invoke(resData);
                                }
                                else
                                {
                                    Debug.Log($"发送的数据接收到了响应: 校验错误");
                                    actFail?.Invoke(resData);
                                }
                            }
                            else
                            {
                                Debug.Log($"发送的数据接收到了响应: 错误");
                                actFail?.Invoke(resData);
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.Log("异常." + ex.ToString());
                            // Errors in reading or parsing inside the callback are reported as a
                            // new response with error 1.
                            var resData = new TRes
                            {
                                error = 1
                            };
                            actFail?.Invoke(resData);
                        }
                        finally
                        {
                            response?.Close();
                            response?.Dispose();
                        }

                    }, httpWebRequest);
                }
            }
            catch (Exception ex)
            {
                Debug.Log($"写入数据失败" + ex.ToString());
                Debug.Log(ex.Message);
                // This catch handles only failures while creating or writing the request stream.
                // It calls actFail at once on the caller's thread.
                var resData = new TRes
                {
                    error = 1
                };
                actFail?.Invoke(resData);
            }
        }

        /// <summary>
        /// Blocks the caller through writing and reading, for up to the timeout in milliseconds
        /// (1000 by default). Both callbacks run before it returns.
        /// </summary>
        public static void SendToServer<TReq, TRes>(TReq request, Action<TRes> act, Action<TRes> actFail, int timeout = 1000) where TReq : HongbaoRequest where TRes : HongbaoResponse<TReq>, new()
        {
            request.CalcSign();

            string json = JsonUtility.ToJson(request);
            Debug.Log(json);
            json = Encoder.EncodeBase64(json);
            byte[] data = Encoding.UTF8.GetBytes(json);
            Debug.Log($"SendToServer {request.url}");
            // Declared before the try so the finally block can close it when GetResponse
            // succeeded.
            HttpWebResponse response = null;

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(Url(request.url));
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.ContentLength = data.Length;
            httpWebRequest.Method = "POST";
            httpWebRequest.Timeout = timeout;
            try
            {
                httpWebRequest.GetRequestStream().Write(data, 0, data.Length);
                Debug.Log($"写入数据");
                response = (HttpWebResponse)httpWebRequest.GetResponse();
               
                Debug.Log($"发送的数据接收到了响应");
                StreamReader reader = new StreamReader(response.GetResponseStream());
                string responseData = reader.ReadToEnd();
                Debug.Log($"发送的数据接收到了响应: {responseData}");
                var resData = JsonUtility.FromJson<TRes>(responseData);
                if (resData.error == 0)
                {
                    if (resData.isSignValid(request))
                    {
                        Debug.Log($"发送的数据接收到了响应: 处理完成");
                        act?.Invoke(resData);
                    }
                    else
                    {
                        Debug.Log($"发送的数据接收到了响应: 校验错误");
                        actFail?.Invoke(resData);
                    }
                }
                else
                {
                    Debug.Log($"发送的数据接收到了响应: 错误");
                    actFail?.Invoke(resData);
                }
            }
            catch (Exception ex)
            {
                Debug.Log($"写入数据失败" + ex.ToString());
                Debug.Log(ex.Message);
                // Any exception, including a timeout or a parse failure, becomes a response with
                // error 1 passed to actFail.
                var resData = new TRes
                {
                    error = 1
                };
                actFail?.Invoke(resData);
            }
            finally
            {
                // Closes the response and aborts the request whatever the outcome, so the
                // connection is not left open.
                response?.Close();
                response?.Dispose();
                httpWebRequest.Abort();
            }
        }
    }
}
