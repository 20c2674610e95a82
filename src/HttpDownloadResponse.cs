/// <summary>
/// Opens an HTTP download that can resume into a partly written target stream. It exposes the
/// server response, a shared body stream, the byte count the server reported and the offset the
/// download resumed from. Each static factory (Open, Start, Create, Begin) builds a request and
/// asks for bytes from the target's current length onward, retrying when a WebException occurs. It
/// then leaves the target at its end if the server answered 206, or rewinds it and the offset to 0
/// if not. The caller reads the body through any stream getter and writes it at the target's
/// current position, then closes the download through any close method, all of which close the one
/// response.
/// </summary>
internal class HttpDownloadResponse
{
	/// <summary>
	/// Server response for the download, set by the factories or replaced by the setters; every
	/// close method calls Close on it, so those methods need it to be set first.
	/// </summary>
	private System.Net.HttpWebResponse _response;

	/// <summary>
	/// Network body stream, opened by the first stream getter call whose content length is not zero
	/// and returned by every later call, so all stream getters share one read position.
	/// </summary>
	private System.IO.Stream _stream;

	/// <summary>
	/// Copied from the response's ContentLength when a factory succeeds; after a 206 reply it
	/// counts only the bytes after the resume offset, and HttpWebResponse reports -1 when the
	/// header is absent.
	/// </summary>
	private long _contentLength;

	/// <summary>
	/// Offset in the target where new body bytes belong: the target's prior length when the server
	/// answered 206, otherwise 0.
	/// </summary>
	private long _startPosition;

	[System.Runtime.CompilerServices.SpecialName]
	public long GetContentLength()
	{
		return _contentLength;
	}

	/// <summary>
	/// Closing the response also releases the body stream opened from it; Dispose, Abort, Cancel,
	/// Stop and Interrupt all route here.
	/// </summary>
	public void Close()
	{
		((System.Net.WebResponse)_response).Close();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.IO.Stream GetStream()
	{
		// When the response has no bytes left to send, an empty stream is returned and the network
		// stream is never opened.
		if (_contentLength == 0)
		{
			return System.IO.Stream.Null;
		}
		// Opened once and kept, so a second call does not request another stream from the same
		// response.
		if (_stream == null)
		{
			_stream = ((System.Net.WebResponse)_response).GetResponseStream();
		}
		return _stream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Net.HttpWebResponse GetResponse()
	{
		return _response;
	}

	/// <summary>
	/// Builds a GET request carrying the given credentials and proxy with KeepAlive off. Throws
	/// ArgumentException for a null url or for a url whose scheme yields some other WebRequest
	/// type, such as a file or ftp url.
	/// </summary>
	private System.Net.HttpWebRequest CreateRequest(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		if (url == null)
		{
			throw new System.ArgumentException("LastWriting", "[{0}] with expected size of [{1}]. Found [{2}]");
		}
		// ServerCertificateValidationCallback is a process-wide static, so each request built here
		// replaces the callback for every HTTPS connection in the process, not just this one.
		System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidator.ValidateServerCertificate;
		System.Net.HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
		if (httpWebRequest == null)
		{
			throw new System.ArgumentException(" failed to download. Retrying...", "0%");
		}
		httpWebRequest.Credentials = credentials;
		httpWebRequest.Proxy = proxy;
		httpWebRequest.KeepAlive = false;
		return httpWebRequest;
	}

	/// <summary>
	/// Runs the download handshake with up to two tries. targetStream must support Length and Seek;
	/// if it does not, the NotSupportedException is caught by the general handler, wrapped in
	/// ArgumentException and not retried.
	/// </summary>
	public static HttpDownloadResponse Open(string url, System.IO.Stream targetStream, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		HttpDownloadResponse download = new HttpDownloadResponse();
		// attempts counts failures: a first WebException raises it to 1 and the loop tries again,
		// and a second raises it to 2 and rethrows.
		int attempts = 0;
		while (attempts < 2)
		{
			try
			{
				System.Net.HttpWebRequest httpWebRequest = download.CreateRequest(url, credentials, proxy);
				// A non-empty target means part of the file is already present, so the request
				// asks only for the rest. Example: a 1000-byte target sends Range: bytes=1000-.
				if (targetStream.Length > 0)
				{
					download._startPosition = targetStream.Length;
					httpWebRequest.AddRange(download._startPosition);
				}
				// HttpWebRequest.GetResponse throws WebException both for connection failures and
				// for error statuses such as 404 or 416, so those reach the retry handler below.
				download._response = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
				download._contentLength = download._response.ContentLength;
				// The target first moves to its end for appending. If the server ignored the range
				// and sent anything but 206, the target and offset go back to 0 so the full body
				// is written from the start. Example: a 1000-byte target with a 206 reply of
				// Content-Length 500 gives offset 1000 and 500 bytes to append, while a 200 reply
				// of 1500 gives offset 0.
				targetStream.Seek(0L, System.IO.SeekOrigin.End);
				if (download.GetCurrentResponse().StatusCode != System.Net.HttpStatusCode.PartialContent)
				{
					targetStream.Seek(0L, System.IO.SeekOrigin.Begin);
					download._startPosition = 0L;
				}
				// Success leaves the loop through the break below; this assignment alone would not
				// end it.
				attempts = 1;
			}
			catch (System.Net.WebException)
			{
				if (++attempts >= 2)
				{
					throw;
				}
				continue;
			}
			catch (System.Exception ex)
			{
				// Any non-network exception is wrapped in ArgumentException, with the original
				// kept as InnerException.
				throw new System.ArgumentException(string.Format("SetCurrentVersion", url, ex.Message), ex);
			}
			break;
		}
		// Reads the status once more but rejects no value, so a normal return means only that
		// GetResponse did not throw.
		ValidateResponse(download._response, url);
		return download;
	}

	private static void CheckStatus(System.Net.HttpWebResponse response, string url)
	{
		_ = response.StatusCode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetResponse(System.Net.HttpWebResponse response)
	{
		_response = response;
	}

	/// <summary>
	/// Same flow as Open, but the request comes from CreateHttpRequest with KeepAlive on. attempts
	/// starts at 1 and the loop runs while it is below 3, which gives two tries: the first
	/// WebException raises it to 2 and retries, and the second raises it to 3 and rethrows.
	/// </summary>
	public static HttpDownloadResponse Start(string url, System.IO.Stream targetStream, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		HttpDownloadResponse download = new HttpDownloadResponse();
		int attempts = 1;
		while (attempts < 3)
		{
			try
			{
				System.Net.HttpWebRequest httpWebRequest = download.CreateHttpRequest(url, credentials, proxy);
				if (targetStream.Length > 0)
				{
					download._startPosition = targetStream.Length;
					httpWebRequest.AddRange(download._startPosition);
				}
				download._response = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
				download._contentLength = download._response.ContentLength;
				targetStream.Seek(0L, System.IO.SeekOrigin.End);
				if (download.GetHttpResponse().StatusCode != System.Net.HttpStatusCode.PartialContent)
				{
					targetStream.Seek(0L, System.IO.SeekOrigin.Begin);
					download._startPosition = 0L;
				}
				attempts = 1;
			}
			catch (System.Net.WebException)
			{
				if (++attempts >= 3)
				{
					throw;
				}
				continue;
			}
			catch (System.Exception ex)
			{
				// The wrapped message carries the url and the inner exception's message.
				throw new System.ArgumentException(string.Format("File {0}/{1}", url, ex.Message), ex);
			}
			break;
		}
		ValidateResponse(download._response, url);
		return download;
	}

	/// <summary>
	/// Touches StatusCode and discards it; no status value makes this throw.
	/// </summary>
	private static void ValidateResponse(System.Net.HttpWebResponse response, string url)
	{
		_ = response.StatusCode;
	}

	/// <summary>
	/// Returns the response's Content-Length, which after a 206 covers only the bytes after the
	/// start offset, not the whole file.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public long GetTotalLength()
	{
		return _contentLength;
	}

	/// <summary>
	/// Where new bytes belong in the target; this is 0 whenever the server did not honour the
	/// range, even if the target held data.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public long GetStartPosition()
	{
		return _startPosition;
	}

	/// <summary>
	/// Sends a separate GET through BuildRequest (KeepAlive off) only to read Content-Length, then
	/// closes the response in finally without reading the body. It returns -1 when the header is
	/// absent, and a failing request throws instead of returning -1.
	/// </summary>
	private long QueryContentLength(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		System.Net.HttpWebResponse httpWebResponse = null;
		long result = -1L;
		try
		{
			httpWebResponse = (System.Net.HttpWebResponse)BuildRequest(url, credentials, proxy).GetResponse();
			result = httpWebResponse.ContentLength;
		}
		finally
		{
			if (httpWebResponse != null)
			{
				((System.Net.WebResponse)httpWebResponse).Close();
			}
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Net.HttpWebResponse GetHttpResponse()
	{
		return _response;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHttpResponse(System.Net.HttpWebResponse response)
	{
		_response = response;
	}

	public void CloseResponse()
	{
		((System.Net.WebResponse)_response).Close();
	}

	/// <summary>
	/// Same checks as CreateRequest but with KeepAlive on, so the connection may be reused for
	/// later requests to the same host. Start, Create, GetRemoteSize and ReadContentLength build
	/// their requests here.
	/// </summary>
	private System.Net.HttpWebRequest CreateHttpRequest(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		if (url == null)
		{
			throw new System.ArgumentException("The URL parameter for this WebRequest is empty!", "url");
		}
		System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidator.ValidateServerCertificate;
		System.Net.HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
		if (httpWebRequest == null)
		{
			throw new System.ArgumentException("The URL parameter is not an HTTP endpoint!", "url");
		}
		httpWebRequest.Credentials = credentials;
		httpWebRequest.Proxy = proxy;
		httpWebRequest.KeepAlive = true;
		return httpWebRequest;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetResumePosition()
	{
		return _startPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetRangeStart()
	{
		return _startPosition;
	}

	/// <summary>
	/// Replaces only the response; the cached body stream, content length and start offset keep the
	/// values from the earlier response.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetWebResponse(System.Net.HttpWebResponse response)
	{
		_response = response;
	}

	/// <summary>
	/// Same probe as QueryContentLength and also goes through BuildRequest, so the connection is
	/// not kept alive.
	/// </summary>
	private long FetchContentLength(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		System.Net.HttpWebResponse httpWebResponse = null;
		long result = -1L;
		try
		{
			httpWebResponse = (System.Net.HttpWebResponse)BuildRequest(url, credentials, proxy).GetResponse();
			result = httpWebResponse.ContentLength;
		}
		finally
		{
			if (httpWebResponse != null)
			{
				((System.Net.WebResponse)httpWebResponse).Close();
			}
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetResponseLength()
	{
		return _contentLength;
	}

	private static void InspectStatus(System.Net.HttpWebResponse response, string url)
	{
		_ = response.StatusCode;
	}

	/// <summary>
	/// Same probe, with the request built by CreateOneShotRequest (KeepAlive off).
	/// </summary>
	private long RequestContentLength(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		System.Net.HttpWebResponse httpWebResponse = null;
		long result = -1L;
		try
		{
			httpWebResponse = (System.Net.HttpWebResponse)CreateOneShotRequest(url, credentials, proxy).GetResponse();
			result = httpWebResponse.ContentLength;
		}
		finally
		{
			if (httpWebResponse != null)
			{
				((System.Net.WebResponse)httpWebResponse).Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Same lazy stream as GetStream: a length of exactly 0 returns Stream.Null and leaves _stream
	/// unset, while a length of -1 still opens the network stream.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public System.IO.Stream GetResponseBody()
	{
		if (_contentLength == 0)
		{
			return System.IO.Stream.Null;
		}
		if (_stream == null)
		{
			_stream = ((System.Net.WebResponse)_response).GetResponseStream();
		}
		return _stream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetExpectedLength()
	{
		return _contentLength;
	}

	public void Release()
	{
		((System.Net.WebResponse)_response).Close();
	}

	/// <summary>
	/// Read-only view of _startPosition, which only the factories set.
	/// </summary>
	public long StartPosition
	{
		get
		{
			return _startPosition;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Net.HttpWebResponse GetWebResponse()
	{
		return _response;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.IO.Stream GetDataStream()
	{
		if (_contentLength == 0)
		{
			return System.IO.Stream.Null;
		}
		if (_stream == null)
		{
			_stream = ((System.Net.WebResponse)_response).GetResponseStream();
		}
		return _stream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.IO.Stream GetContentStream()
	{
		if (_contentLength == 0)
		{
			return System.IO.Stream.Null;
		}
		if (_stream == null)
		{
			_stream = ((System.Net.WebResponse)_response).GetResponseStream();
		}
		return _stream;
	}

	/// <summary>
	/// Another builder with KeepAlive off, used by QueryContentLength and FetchContentLength.
	/// </summary>
	private System.Net.HttpWebRequest BuildRequest(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		if (url == null)
		{
			throw new System.ArgumentException("/Users/devuser/Projects/ExampleApp/ExampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherBase.cs", "Update process failed because a file was locked by another process.");
		}
		System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidator.ValidateServerCertificate;
		System.Net.HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
		if (httpWebRequest == null)
		{
			throw new System.ArgumentException("/", "desktop.ini");
		}
		httpWebRequest.Credentials = credentials;
		httpWebRequest.Proxy = proxy;
		httpWebRequest.KeepAlive = false;
		return httpWebRequest;
	}

	/// <summary>
	/// Size probe over a keep-alive request; the response is closed in finally whether or not
	/// ContentLength was read.
	/// </summary>
	private long GetRemoteSize(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		System.Net.HttpWebResponse httpWebResponse = null;
		long result = -1L;
		try
		{
			httpWebResponse = (System.Net.HttpWebResponse)CreateHttpRequest(url, credentials, proxy).GetResponse();
			result = httpWebResponse.ContentLength;
		}
		finally
		{
			if (httpWebResponse != null)
			{
				((System.Net.WebResponse)httpWebResponse).Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Keep-alive builder used by ProbeContentLength and ProbeRemoteLength.
	/// </summary>
	private System.Net.HttpWebRequest CreateKeepAliveRequest(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		if (url == null)
		{
			throw new System.ArgumentException("Verification of the patched file failed. The SHA1 hash of the patch result file, and the file that was used as input for the delta, do not match. This can happen if the basis file changed since the signatures were calculated.", "DBG");
		}
		System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidator.ValidateServerCertificate;
		System.Net.HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
		if (httpWebRequest == null)
		{
			throw new System.ArgumentException("Update process failed due to file path length exceeding the Windows limit.", "Tried to download [{0}] for [{1}] times, but failed. Reason: {2} - {3}");
		}
		httpWebRequest.Credentials = credentials;
		httpWebRequest.Proxy = proxy;
		httpWebRequest.KeepAlive = true;
		return httpWebRequest;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.IO.Stream GetBodyStream()
	{
		if (_contentLength == 0)
		{
			return System.IO.Stream.Null;
		}
		if (_stream == null)
		{
			_stream = ((System.Net.WebResponse)_response).GetResponseStream();
		}
		return _stream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Net.HttpWebResponse GetServerResponse()
	{
		return _response;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetServerResponse(System.Net.HttpWebResponse response)
	{
		_response = response;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetResult(System.Net.HttpWebResponse response)
	{
		_response = response;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetExistingLength()
	{
		return _startPosition;
	}

	public void Finish()
	{
		((System.Net.WebResponse)_response).Close();
	}

	/// <summary>
	/// Builder with KeepAlive off, used by Begin and ProbeFileSize.
	/// </summary>
	private System.Net.HttpWebRequest CreateSingleRequest(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		if (url == null)
		{
			throw new System.ArgumentException("", "===> [");
		}
		System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidator.ValidateServerCertificate;
		System.Net.HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
		if (httpWebRequest == null)
		{
			throw new System.ArgumentException("==============================================================\n\n", "IsUpdateAvailable");
		}
		httpWebRequest.Credentials = credentials;
		httpWebRequest.Proxy = proxy;
		httpWebRequest.KeepAlive = false;
		return httpWebRequest;
	}

	/// <summary>
	/// Gives up to three tries: attempts starts at 0 and the loop runs while it is below 3, so a
	/// WebException on the first or second try retries and one on the third rethrows. Success sets
	/// attempts to 3 and breaks. Requests come from CreateHttpRequest with KeepAlive on.
	/// </summary>
	public static HttpDownloadResponse Create(string url, System.IO.Stream targetStream, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		HttpDownloadResponse download = new HttpDownloadResponse();
		int attempts = 0;
		while (attempts < 3)
		{
			try
			{
				System.Net.HttpWebRequest httpWebRequest = download.CreateHttpRequest(url, credentials, proxy);
				if (targetStream.Length > 0)
				{
					download._startPosition = targetStream.Length;
					httpWebRequest.AddRange(download._startPosition);
				}
				download._response = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
				download._contentLength = download._response.ContentLength;
				targetStream.Seek(0L, System.IO.SeekOrigin.End);
				// Reads the status through the Response property; this is the same 206 test the
				// other factories make through their getters.
				if (download.Response.StatusCode != System.Net.HttpStatusCode.PartialContent)
				{
					targetStream.Seek(0L, System.IO.SeekOrigin.Begin);
					download._startPosition = 0L;
				}
				attempts = 3;
			}
			catch (System.Net.WebException)
			{
				if (++attempts >= 3)
				{
					throw;
				}
				continue;
			}
			catch (System.Exception ex)
			{
				// The wrapped message quotes the url and adds the inner exception's message.
				throw new System.ArgumentException(string.Format("Error downloading \"{0}\": {1}", url, ex.Message), ex);
			}
			break;
		}
		CheckStatus(download._response, url);
		return download;
	}

	/// <summary>
	/// Size probe over a CreatePooledRequest request (KeepAlive on); the result is -1 only when the
	/// server sends no Content-Length.
	/// </summary>
	private long GetRemoteLength(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		System.Net.HttpWebResponse httpWebResponse = null;
		long result = -1L;
		try
		{
			httpWebResponse = (System.Net.HttpWebResponse)CreatePooledRequest(url, credentials, proxy).GetResponse();
			result = httpWebResponse.ContentLength;
		}
		finally
		{
			if (httpWebResponse != null)
			{
				((System.Net.WebResponse)httpWebResponse).Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Size probe over a CreatePersistentRequest request (KeepAlive on), closed in finally.
	/// </summary>
	private long GetRemoteFileSize(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		System.Net.HttpWebResponse httpWebResponse = null;
		long result = -1L;
		try
		{
			httpWebResponse = (System.Net.HttpWebResponse)CreatePersistentRequest(url, credentials, proxy).GetResponse();
			result = httpWebResponse.ContentLength;
		}
		finally
		{
			if (httpWebResponse != null)
			{
				((System.Net.WebResponse)httpWebResponse).Close();
			}
		}
		return result;
	}

	private long ProbeContentLength(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		System.Net.HttpWebResponse httpWebResponse = null;
		long result = -1L;
		try
		{
			httpWebResponse = (System.Net.HttpWebResponse)CreateKeepAliveRequest(url, credentials, proxy).GetResponse();
			result = httpWebResponse.ContentLength;
		}
		finally
		{
			if (httpWebResponse != null)
			{
				((System.Net.WebResponse)httpWebResponse).Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Keep-alive builder used by GetRemoteFileSize.
	/// </summary>
	private System.Net.HttpWebRequest CreatePersistentRequest(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		if (url == null)
		{
			throw new System.ArgumentException("{0}.{1}.{2}", "The patch ");
		}
		System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidator.ValidateServerCertificate;
		System.Net.HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
		if (httpWebRequest == null)
		{
			throw new System.ArgumentException("Entries", "TryDownloadUpdaterSafeModeArchive");
		}
		httpWebRequest.Credentials = credentials;
		httpWebRequest.Proxy = proxy;
		httpWebRequest.KeepAlive = true;
		return httpWebRequest;
	}

	private static void ReadStatus(System.Net.HttpWebResponse response, string url)
	{
		_ = response.StatusCode;
	}

	/// <summary>
	/// Read by GetLength, GetSize, GetByteCount, GetContentSize and GetTotalBytes.
	/// </summary>
	public long ContentLength
	{
		get
		{
			return _contentLength;
		}
	}

	/// <summary>
	/// Same probe as ProbeContentLength, through the same keep-alive builder.
	/// </summary>
	private long ProbeRemoteLength(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		System.Net.HttpWebResponse httpWebResponse = null;
		long result = -1L;
		try
		{
			httpWebResponse = (System.Net.HttpWebResponse)CreateKeepAliveRequest(url, credentials, proxy).GetResponse();
			result = httpWebResponse.ContentLength;
		}
		finally
		{
			if (httpWebResponse != null)
			{
				((System.Net.WebResponse)httpWebResponse).Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Size probe over a CreateSingleRequest request, so the connection is not kept alive.
	/// </summary>
	private long ProbeFileSize(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		System.Net.HttpWebResponse httpWebResponse = null;
		long result = -1L;
		try
		{
			httpWebResponse = (System.Net.HttpWebResponse)CreateSingleRequest(url, credentials, proxy).GetResponse();
			result = httpWebResponse.ContentLength;
		}
		finally
		{
			if (httpWebResponse != null)
			{
				((System.Net.WebResponse)httpWebResponse).Close();
			}
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.IO.Stream GetDownloadStream()
	{
		if (_contentLength == 0)
		{
			return System.IO.Stream.Null;
		}
		if (_stream == null)
		{
			_stream = ((System.Net.WebResponse)_response).GetResponseStream();
		}
		return _stream;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetResumeOffset()
	{
		return _startPosition;
	}

	public void Shutdown()
	{
		((System.Net.WebResponse)_response).Close();
	}

	public void End()
	{
		((System.Net.WebResponse)_response).Close();
	}

	/// <summary>
	/// Property form of the lazy body stream; GetResponseStream and GetInputStream return it.
	/// </summary>
	public System.IO.Stream ResponseStream
	{
		get
		{
			if (_contentLength == 0)
			{
				return System.IO.Stream.Null;
			}
			if (_stream == null)
			{
				_stream = ((System.Net.WebResponse)_response).GetResponseStream();
			}
			return _stream;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Net.HttpWebResponse GetResult()
	{
		return _response;
	}

	private System.Net.HttpWebRequest CreateOneShotRequest(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		if (url == null)
		{
			throw new System.ArgumentException("Adler32", "Update");
		}
		System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidator.ValidateServerCertificate;
		System.Net.HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
		if (httpWebRequest == null)
		{
			throw new System.ArgumentException("\nGetRemotePatchesIndexUrl() => ", "===================== START DEBUG REPORT =====================\n");
		}
		httpWebRequest.Credentials = credentials;
		httpWebRequest.Proxy = proxy;
		httpWebRequest.KeepAlive = false;
		return httpWebRequest;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetOffset()
	{
		return _startPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Net.HttpWebResponse GetCurrentResponse()
	{
		return _response;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.IO.Stream OpenStream()
	{
		if (_contentLength == 0)
		{
			return System.IO.Stream.Null;
		}
		if (_stream == null)
		{
			_stream = ((System.Net.WebResponse)_response).GetResponseStream();
		}
		return _stream;
	}

	private static void VerifyStatus(System.Net.HttpWebResponse response, string url)
	{
		_ = response.StatusCode;
	}

	/// <summary>
	/// Setting this replaces the response without resetting the length, the offset or an already
	/// opened stream.
	/// </summary>
	public System.Net.HttpWebResponse Response
	{
		get
		{
			return _response;
		}
		set
		{
			_response = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetInitialPosition()
	{
		return _startPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetAlreadyDownloaded()
	{
		return _startPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetBytesAlreadyPresent()
	{
		return _startPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetDownloadLength()
	{
		return _contentLength;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Net.HttpWebResponse GetActiveResponse()
	{
		return _response;
	}

	private static void EnsureStatus(System.Net.HttpWebResponse response, string url)
	{
		_ = response.StatusCode;
	}

	public void CloseConnection()
	{
		((System.Net.WebResponse)_response).Close();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetRangeOffset()
	{
		return _startPosition;
	}

	/// <summary>
	/// Private, so instances come only from Open, Start, Create or Begin, which fill the fields
	/// from a live response.
	/// </summary>
	private HttpDownloadResponse()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCurrentResponse(System.Net.HttpWebResponse response)
	{
		_response = response;
	}

	/// <summary>
	/// Keep-alive builder used by GetRemoteLength.
	/// </summary>
	private System.Net.HttpWebRequest CreatePooledRequest(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		if (url == null)
		{
			throw new System.ArgumentException("false", "Cannot connect to servers...\n\nThe most likely reason for this is an\nAnti-Virus Scanner or Firewall running on your computer\nthat is blocking access to ExampleApp's servers.\n\nPlease add ExampleApp as a trusted application, and try again.");
		}
		System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidator.ValidateServerCertificate;
		System.Net.HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
		if (httpWebRequest == null)
		{
			throw new System.ArgumentException("IsUpdateAvailable", "ArchiveName");
		}
		httpWebRequest.Credentials = credentials;
		httpWebRequest.Proxy = proxy;
		httpWebRequest.KeepAlive = true;
		return httpWebRequest;
	}

	private static void TouchStatus(System.Net.HttpWebResponse response, string url)
	{
		_ = response.StatusCode;
	}

	private long ReadContentLength(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		System.Net.HttpWebResponse httpWebResponse = null;
		long result = -1L;
		try
		{
			httpWebResponse = (System.Net.HttpWebResponse)CreateHttpRequest(url, credentials, proxy).GetResponse();
			result = httpWebResponse.ContentLength;
		}
		finally
		{
			if (httpWebResponse != null)
			{
				((System.Net.WebResponse)httpWebResponse).Close();
			}
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Net.HttpWebResponse GetLastResponse()
	{
		return _response;
	}

	/// <summary>
	/// Keep-alive builder with the same checks and settings as CreateHttpRequest.
	/// </summary>
	private System.Net.HttpWebRequest CreateReusableRequest(string url, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		if (url == null)
		{
			throw new System.ArgumentException("===> [", "ProcessJob");
		}
		System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidator.ValidateServerCertificate;
		System.Net.HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
		if (httpWebRequest == null)
		{
			throw new System.ArgumentException(".osx", "+x \"");
		}
		httpWebRequest.Credentials = credentials;
		httpWebRequest.Proxy = proxy;
		httpWebRequest.KeepAlive = true;
		return httpWebRequest;
	}

	public void Terminate()
	{
		((System.Net.WebResponse)_response).Close();
	}

	public void CloseDownload()
	{
		((System.Net.WebResponse)_response).Close();
	}

	/// <summary>
	/// Same flow as Open, with two tries and requests from CreateSingleRequest (KeepAlive off);
	/// success resets attempts to 1 and leaves through the break.
	/// </summary>
	public static HttpDownloadResponse Begin(string url, System.IO.Stream targetStream, System.Net.NetworkCredential credentials, System.Net.IWebProxy proxy)
	{
		HttpDownloadResponse download = new HttpDownloadResponse();
		int attempts = 0;
		while (attempts < 2)
		{
			try
			{
				System.Net.HttpWebRequest httpWebRequest = download.CreateSingleRequest(url, credentials, proxy);
				if (targetStream.Length > 0)
				{
					download._startPosition = targetStream.Length;
					httpWebRequest.AddRange(download._startPosition);
				}
				download._response = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
				download._contentLength = download._response.ContentLength;
				targetStream.Seek(0L, System.IO.SeekOrigin.End);
				if (download.GetWebResponse().StatusCode != System.Net.HttpStatusCode.PartialContent)
				{
					targetStream.Seek(0L, System.IO.SeekOrigin.Begin);
					download._startPosition = 0L;
				}
				attempts = 1;
			}
			catch (System.Net.WebException)
			{
				if (++attempts >= 2)
				{
					throw;
				}
				continue;
			}
			catch (System.Exception ex)
			{
				throw new System.ArgumentException(string.Format(" in ", url, ex.Message), ex);
			}
			break;
		}
		EnsureStatus(download._response, url);
		return download;
	}

	public void Complete()
	{
		((System.Net.WebResponse)_response).Close();
	}

	private static void ObserveStatus(System.Net.HttpWebResponse response, string url)
	{
		_ = response.StatusCode;
	}

	/// <summary>
	/// Delegates to Close; the class declares no IDisposable, so this must be called directly
	/// rather than by a using block.
	/// </summary>
	public void Dispose()
	{
		Close();
	}

	/// <summary>
	/// Closes the response rather than aborting a request; the request object is not kept in any
	/// field.
	/// </summary>
	public void Abort()
	{
		Close();
	}

	public void Cancel()
	{
		Close();
	}

	public void Stop()
	{
		Close();
	}

	public void Interrupt()
	{
		Close();
	}

	/// <summary>
	/// After a resumed download this is the remaining count: resuming a 1500-byte file at offset
	/// 1000 gives 500.
	/// </summary>
	public long GetLength()
	{
		return ContentLength;
	}

	public long GetSize()
	{
		return ContentLength;
	}

	public long GetByteCount()
	{
		return ContentLength;
	}

	public long GetContentSize()
	{
		return ContentLength;
	}

	public long GetTotalBytes()
	{
		return ContentLength;
	}

	/// <summary>
	/// Returns the same shared body stream as every other stream getter.
	/// </summary>
	public System.IO.Stream GetResponseStream()
	{
		return ResponseStream;
	}

	public System.IO.Stream GetInputStream()
	{
		return ResponseStream;
	}
}
