/*
 * Builds a multipart/form-data body by hand and posts it. Each instance fixes one boundary when it
 * is created. The field parts, the closing line and the Content-Type header must therefore all
 * come from the same instance. Callers build the text and file parts, pass them in order to
 * JoinBytes, and then send the result with UploadData.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;

namespace Web.Alsaren
{
	/// <summary>
	/// 拼 multipart/form-data 请求体并 POST（上传文件到资源库时用）
	/// </summary>
	public class CreateBytes
	{
		/// <summary>
		/// The tick count in hex makes the boundary differ between instances created at different
		/// moments.
		/// </summary>
		private readonly string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
		private readonly Encoding encoding = Encoding.UTF8;

		/// <summary>
		/// 一个文本字段
		/// </summary>
		public byte[] CreateFieldData(string fieldName, string fieldValue)
		{
			return encoding.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fieldName + "\"\r\n\r\n" + fieldValue + "\r\n");
		}

		/// <summary>
		/// 一个文件字段（filename 取路径中的文件名）
		/// </summary>
		public byte[] CreateFieldData(string fieldName, string filePath, string contentType, byte[] fileBytes)
		{
			byte[] head = encoding.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fieldName + "\"; filename=\"" +
				Path.GetFileName(filePath) + "\"\r\nContent-Type: " + contentType + "\r\n\r\n");
			MemoryStream ms = new MemoryStream();
			ms.Write(head, 0, head.Length);
			ms.Write(fileBytes, 0, fileBytes.Length);
			// CRLF is two bytes in UTF-8, so a length of 2 writes all of it. It ends the file data
			// before the next boundary line.
			ms.Write(encoding.GetBytes("\r\n"), 0, 2);
			return ms.ToArray();
		}

		/// <summary>
		/// 把各字段接起来，加上结束分隔行
		/// </summary>
		public byte[] JoinBytes(ArrayList byteArrays)
		{
			MemoryStream ms = new MemoryStream();
			foreach (byte[] b in byteArrays)
			{
				ms.Write(b, 0, b.Length);
			}
			// The closing delimiter is the boundary followed by "--". It marks the end of the
			// body.
			byte[] end = encoding.GetBytes("--" + boundary + "--\r\n");
			ms.Write(end, 0, end.Length);
			return ms.ToArray();
		}

		/// <summary>
		/// POST 到 uploadUrl，responseBytes 为应答；成功返回 true
		/// </summary>
		public bool UploadData(string uploadUrl, byte[] bytes, out byte[] responseBytes)
		{
			using (WebClient client = new WebClient())
			{
				client.Headers.Add("Content-Type", "multipart/form-data; boundary=" + boundary);
				try
				{
					responseBytes = client.UploadData(uploadUrl, bytes);
					return true;
				}
				catch (WebException)
				{
					responseBytes = new byte[0];
					return false;
				}
			}
		}
	}
}
