using System;
using CalbeVio.Logging;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

namespace CalbeVio.Support
{
	/// <summary>
	/// Support resolution to add to the SupportSettings.
	/// </summary>
	public class SupportResolution
	{
		#region Propertys
		public string Name {get; protected set;}
		public Action Code {get; protected set;}
		#endregion Propertys

		public SupportResolution(string name, Action code)
		{
			Name = name;
			Code = code;
		}

		#region Interface
		/// <summary>
		/// Creates a support code wich the given resolution and the given guid + caseId.
		/// Useful for in-case-of-support to provide the user with a valid support code to resolve
		/// the case / situation.
		/// </summary>
		/// <returns>The support code for a specific guid and case.</returns>
		/// <param name="guid">App guid.</param>
		/// <param name="caseId">Case ID.</param>
		public string GetSupportCode(string guid, int caseId)
		{
			// The code is the lowercase hex of an MD5 over guid, case and name, always 32
			// characters (16 bytes, two hex digits each).
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] buffer = encoding.GetBytes(GetStringToHash(guid, caseId));

			byte[] result;
			using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
			{
				result = md5.ComputeHash(buffer);
			}

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < result.Length; i++)
			{
				// "x2" pads each byte to two lowercase digits, so a byte of 10 becomes "0a" and
				// codes compare equal as plain strings.
				sb.Append(result[i].ToString("x2"));
			}
			return sb.ToString();
		}
		#endregion Interface

		#region Helper
		/// <summary>
		/// Gets the string to hash.
		/// </summary>
		/// <returns>The string to hash.</returns>
		/// <param name="guid">Guid.</param>
		/// <param name="caseId">Case identifier.</param>
		private string GetStringToHash(string guid, int caseId)
		{
			// Each of guid, caseId and Name changes the hash, so a code is bound to one device
			// guid, one case number and one resolution.
			return "!" + guid + "/SUPPORT_CODE_SALT" + caseId + "%" + Name;
		}
		#endregion Helper
	}
}
