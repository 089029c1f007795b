// MeltaRoEncrypt: the project's MD5 helper and licence decoder, written from their callers (the encrypt library was not in the files). The licence decoder decodes nothing.
using System;
using System.Text;
using MeltaRo.Encrypt;

namespace MeltaRo.Common
{
	/// <summary>
	/// 加密类
	/// </summary>
	public class MeltaRoEncrypt
	{
		/// <summary>
		/// 对字符串进行MD5加密 (UTF-8)
		/// </summary>
		/// <param name="str">要加密的原字符串</param>
		/// <param name="code">加密位数，16或32</param>
		/// <returns>小写十六进制的加密串</returns>
		public static string MD5Encrypt(string str, int code)
		{
			return MD5Encrypt(str, code, Encoding.UTF8);
		}

		/// <summary>
		/// 对字符串按指定编码进行MD5加密
		/// </summary>
		/// <param name="str">要加密的原字符串</param>
		/// <param name="code">加密位数，16或32</param>
		/// <param name="encoding">字符串编码</param>
		/// <returns>小写十六进制的加密串，16位时取32位串的第9到24位</returns>
		public static string MD5Encrypt(string str, int code, Encoding encoding)
		{
			string hex = MD5Hash.Hex(encoding.GetBytes(str ?? ""));
			if (code == 16)
			{
				return hex.Substring(8, 16);
			}
			return hex;
		}

		/// <summary>
		/// 授权信息解密。解密器不在本项目的文件中：不解出任何内容，返回空串（站点按未授权运行）。
		/// </summary>
		public static string LicxDecrypt(string str)
		{
			return "";
		}
	}
}

namespace MeltaRo.Encrypt
{
	/// <summary>
	/// MD5 摘要，以小写十六进制串返回
	/// </summary>
	internal static class MD5Hash
	{
		internal static string Hex(byte[] data)
		{
			byte[] hash;
			using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
			{
				hash = md5.ComputeHash(data);
			}
			StringBuilder sb = new StringBuilder(32);
			foreach (byte b in hash)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
