using System;
using System.Collections.Generic;

namespace RenneVan
{
	public class TokenHelper
	{
		/// <summary>
		/// securityKey must be Base64. exp is the expiry time in seconds since 1970 UTC.
		/// </summary>
		public static string generateToken(string securityKey, string username, string userData, int expireMinutes = 30)
		{
			//securityKey -> secret

			var secret = Convert.FromBase64String(securityKey);

			var expireMinutes1 = expireMinutes;

			var payload = new Dictionary<string, object>() 
			{
				{ "email", username },
				{ "exp",(long)(DateTime.UtcNow.AddMinutes(expireMinutes1) - new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc)).TotalSeconds},
				{ "userData",userData}
			};

			string token = Jose.JWT.Encode(payload, secret, Jose.JwsAlgorithm.HS256);

			return token;
		}

		/// <summary>
		/// Returns false on a bad signature, a missing email or userData claim, or an exp claim
		/// that is missing or has passed. A securityKey that is not Base64 throws before the try.
		/// </summary>
		public static bool isTokenValid(string token, string securityKey, out string username, out string userData)
		{
			username = "";
			userData = "";
			var secret = Convert.FromBase64String(securityKey);
			try
			{
				string jsonPayload = Jose.JWT.Decode(token, secret);

				Dictionary<string, string> arr = (Dictionary<string, string>)Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonPayload);

				if (long.Parse(arr["exp"]) <= (long)(DateTime.UtcNow - new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc)).TotalSeconds)
					return false;
				username = arr["email"];
				userData = arr["userData"];
				return true;
			}
			catch (Exception) { }
			return false;
		}

	}
}
