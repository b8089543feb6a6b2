/*
 * Small helpers around the gateway protocol: MD5 hex digests, conversion between System.Guid and
 * the protobuf UUID halves, gzip decompression of reply data, and millisecond epoch times shown as
 * local DateTime.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using com.caldeto.msggate.common.protobuf;

namespace PostMsg_Net
{
	/// <summary>
	/// 查询方式：选择 MTClientHandler 的哪个 CreateRequest
	/// </summary>
	public enum RequsetMethod
	{
		METHOD1,
		METHOD2,
		METHOD3,
		METHOD4,
		METHOD5
	}

	/// <summary>
	/// MD5 摘要(32位小写十六进制)。
	/// </summary>
	public class MD5
	{
		public static string GetMd5String(string str)
		{
			using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
			{
				// Hashes the UTF-8 bytes and writes each of the 16 hash bytes as two lowercase hex
				// digits, giving 32 characters; byte 0x0A becomes "0a".
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
				StringBuilder sb = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
					sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}
	}

	/// <summary>
	/// UUID(高、低64位，与Java的UUID相同)与 System.Guid 之间的转换；两者的字符串形式相同。
	/// </summary>
	public class UUIDUtils
	{
		public static byte[] getBytes(UUID uuid)
		{
			byte[] bytes = new byte[16];
			for (int i = 0; i < 8; i++)
			{
				bytes[i] = (byte)(uuid.Mostsigbits >> (56 - 8 * i));
				bytes[8 + i] = (byte)(uuid.Leastsigbits >> (56 - 8 * i));
			}
			SwapGuidOrder(bytes);
			return bytes;
		}

		public static UUID getUUID(Guid guid)
		{
			byte[] bytes = guid.ToByteArray();
			// Guid 00112233-4455-6677-8899-aabbccddeeff comes out of ToByteArray as 33 22 11 00 55
			// 44 77 66 88 onward. The swap restores 00 11 22 33 44 55 66 77, so msb becomes
			// 0x0011223344556677.
			SwapGuidOrder(bytes);
			long msb = 0, lsb = 0;
			for (int i = 0; i < 8; i++)
			{
				msb = (msb << 8) | bytes[i];
				lsb = (lsb << 8) | bytes[8 + i];
			}
			return new UUID.Builder().SetMostsigbits(msb).SetLeastsigbits(lsb).Build();
		}

		// Guid keeps its first three groups little-endian.
		private static void SwapGuidOrder(byte[] bytes)
		{
			Array.Reverse(bytes, 0, 4);
			Array.Reverse(bytes, 4, 2);
			Array.Reverse(bytes, 6, 2);
		}
	}

	/// <summary>
	/// 上行应答数据(OResponse.Data)的解压(gzip)。
	/// </summary>
	public class ZipUtils
	{
		public static byte[] Unzip(byte[] data)
		{
			using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
			using (MemoryStream result = new MemoryStream())
			{
				zip.CopyTo(result);
				return result.ToArray();
			}
		}
	}

	/// <summary>
	/// 网关时间：自 1970-01-01 UTC 起的毫秒数。
	/// </summary>
	public class DateAndTicks
	{
		public static DateTime GetDateFromTicks(long ticks)
		{
			// A value of 0 gives midnight 1970-01-01 UTC, shown in the machine's local time zone.
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(ticks).ToLocalTime();
		}
	}
}
