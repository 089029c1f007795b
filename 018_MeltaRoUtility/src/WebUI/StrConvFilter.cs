// StrConvFilter: the response filter Global.LanguageTranslate sets, turning the page text into simplified (GB) or traditional (BIG5) Chinese characters.
using System;
using System.IO;
using System.Text;
using System.Web;

namespace WebUI
{
	/// <summary>
	/// Wraps the response stream. isGB true writes simplified characters (zh-cn, zh-sg), false
	/// writes traditional characters (zh-tw, zh-hk). Only text responses are converted; the text is
	/// read and written in the response's own encoding, other content passes through unchanged.
	/// The character pairs are G2B5Filter's.
	/// </summary>
	public class StrConvFilter : Stream
	{
		private Stream _sink;
		private bool _isGB;
		private Decoder _decoder;
		private long _position;

		private const string _sGB = MeltaRo.WebUI.G2B5Filter._sGB;
		private const string _tGB = MeltaRo.WebUI.G2B5Filter._tGB;

		private static System.Collections.Generic.Dictionary<char, char> _toGB;
		private static System.Collections.Generic.Dictionary<char, char> _toBig5;

		static StrConvFilter()
		{
			_toBig5 = new System.Collections.Generic.Dictionary<char, char>();
			_toGB = new System.Collections.Generic.Dictionary<char, char>();
			Encoding gb2312 = null;
			try { gb2312 = Encoding.GetEncoding(936, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback); }
			catch (NotSupportedException) { }
			catch (ArgumentException) { }
			for (int i = 0; i < _sGB.Length; i++)
			{
				if (!_toBig5.ContainsKey(_sGB[i]))
					_toBig5.Add(_sGB[i], _tGB[i]);
				// A traditional form that GB2312 itself holds (e.g. 三, 著) is also a simplified
				// character in its own right, and stays as it is.
				bool inGB2312 = gb2312 != null;
				try { if (inGB2312) gb2312.GetBytes(_tGB[i].ToString()); }
				catch (EncoderFallbackException) { inGB2312 = false; }
				if (!inGB2312 && !_toGB.ContainsKey(_tGB[i]))
					_toGB.Add(_tGB[i], _sGB[i]);
			}
		}

		public StrConvFilter(Stream sink, bool isGB)
		{
			_sink = sink;
			_isGB = isGB;
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { return _position; } }
		public override long Position
		{
			get { return _position; }
			set { throw new NotSupportedException(); }
		}
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long length) { throw new NotSupportedException(); }
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override void Flush() { _sink.Flush(); }
		public override void Close() { _sink.Close(); }

		public override void Write(byte[] buffer, int offset, int count)
		{
			_position += count;
			HttpResponse response = HttpContext.Current == null ? null : HttpContext.Current.Response;
			if (response == null || response.ContentType == null || !response.ContentType.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
			{
				_sink.Write(buffer, offset, count);
				return;
			}
			Encoding encoding = response.ContentEncoding;
			// A character split between two writes is kept by the decoder until its last bytes come.
			if (_decoder == null)
				_decoder = encoding.GetDecoder();
			char[] chars = new char[encoding.GetMaxCharCount(count) + 2];
			int charCount = _decoder.GetChars(buffer, offset, count, chars, 0);
			System.Collections.Generic.Dictionary<char, char> map = _isGB ? _toGB : _toBig5;
			char converted;
			for (int i = 0; i < charCount; i++)
			{
				if (map.TryGetValue(chars[i], out converted))
					chars[i] = converted;
			}
			byte[] bytes = encoding.GetBytes(chars, 0, charCount);
			_sink.Write(bytes, 0, bytes.Length);
		}
	}
}
