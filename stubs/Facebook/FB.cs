// Stands in for the Facebook SDK (Facebook.Unity): init, login of a local user, Graph API calls and Canvas.Pay, which is billing and answers unpaid.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	/// <summary>
	/// Only POST is defined here; the SDK's HttpMethod also has GET and DELETE.
	/// </summary>
	public enum HttpMethod { POST }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IGraphResult : IResult { }

	public interface IPayResult : IResult { }

	internal class Result : ILoginResult, IGraphResult, IPayResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }

		public override string ToString() => Error ?? RawResult;
	}

	public static class FB
	{
		private static bool failApi;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get; private set; }

		// Switch for tests and the host's `network off`: every API call answers an error.
		public static void FailApiForTests(bool fail) { failApi = fail; }

		/// <summary>
		/// Ignores onHideUnity and authResponse and calls onInitComplete at once, whereas the SDK
		/// uses both and finishes initializing asynchronously.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);

		/// <summary>
		/// Shows no dialog and never reports Cancelled, and every requested permission comes back
		/// granted, unlike the SDK, where the user can cancel or decline.
		/// </summary>
		private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var result = new Result();
			if (!IsInitialized) result.Error = "FB.Init has not been called";
			else
			{
				IsLoggedIn = true;
				result.RawResult = "{\"user_id\":\"local\",\"granted_permissions\":\"" + string.Join(",", permissions ?? new string[0]) + "\"}";
			}
			callback?.Invoke(result);
		}

		public static void LogOut() { IsLoggedIn = false; }

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
		{
			var result = new Result();
			if (!IsLoggedIn) result.Error = "Not logged in";
			else if (failApi) result.Error = "The request failed";
			else
			{
				int bytes = 0;
				if (formData != null)
					foreach (var field in formData.Fields)
						if (field.value is byte[] data) bytes += data.Length;
				result.RawResult = "{\"query\":\"" + query + "\",\"method\":\"" + method + "\",\"bytes\":" + bytes + "}";
			}
			Debug.Log("FB.API " + method + " " + query + ": " + result);
			callback?.Invoke(result);
		}

		public static class Canvas
		{
			private static bool pay;

			// Only a test may make the store pay.
			public static void PayForTests(bool pay) { Canvas.pay = pay; }

			public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
			{
				var result = new Result();
				if (pay) result.RawResult = "{\"product\":\"" + product + "\",\"quantity\":" + quantity + ",\"status\":\"completed\"}";
				else result.Error = "Payment not completed for " + product;
				Debug.Log("FB.Canvas.Pay " + product + ": " + result);
				callback?.Invoke(result);
			}
		}
	}
}
