// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that creates accounts and keeps each account's paid candy (magatama) and no-ad status.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// Routes (GET, query parameters, JSON answers whose values are all strings):
///   /account/create                                   -> status, user_id, magatama
///   /magatama/set?user_id=&amp;magatama=N                 -> status, magatama
///   /status/not_ad?user_id=                           -> status, not_ad
///   /purchase/google?user_id=&amp;product_id=&amp;order_id=&amp;signature=&amp;purchase_data=
///                                                     -> status, item_type, magatama, not_ad
/// status is "OK" or "NG" (with "message").
/// </summary>
public static class Server
{
	class Account
	{
		public int Magatama;
		public bool NotAd;
	}

	class Running : IDisposable
	{
		public HttpListener Listener;
		public Thread Thread;

		public void Dispose()
		{
			try { Listener.Stop(); Listener.Close(); } catch (Exception) { }
			Thread.Join(2000);
		}
	}

	public const string NotAdProduct = "detective_not_ad";
	public const string CandyPrefix = "detective_candy_";

	public static IDisposable Start(int port)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		HashSet<string> orders = new HashSet<string>();
		int[] nextId = { 10000001 };
		Thread thread = new Thread(() => {
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { break; }
				Dictionary<string, string> answer;
				try { lock (accounts) answer = Answer(context.Request, accounts, orders, nextId); }
				catch (Exception e) { answer = Ng(e.Message, "500"); }
				string code;
				context.Response.StatusCode = answer.Remove("code", out code) ? int.Parse(code) : 200;
				byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				try { context.Response.OutputStream.Write(body, 0, body.Length); context.Response.Close(); }
				catch (Exception) { }
			}
		});
		thread.IsBackground = true;
		thread.Start();
		return new Running { Listener = listener, Thread = thread };
	}

	static Dictionary<string, string> Answer(HttpListenerRequest request, Dictionary<string, Account> accounts, HashSet<string> orders, int[] nextId)
	{
		string path = request.Url.AbsolutePath.Trim('/');
		string userId = request.QueryString["user_id"] ?? "";
		if (path == "account/create")
		{
			string id = (nextId[0]++).ToString();
			accounts[id] = new Account();
			return Ok("user_id", id, "magatama", "0");
		}
		if (path != "magatama/set" && path != "status/not_ad" && path != "purchase/google")
			return Ng("unknown call", "404");
		Account account;
		if (!accounts.TryGetValue(userId, out account))
			return Ng("unknown user", "200");
		if (path == "magatama/set")
		{
			int magatama;
			if (!int.TryParse(request.QueryString["magatama"], out magatama) || magatama < 0)
				return Ng("bad magatama", "200");
			account.Magatama = magatama;
			return Ok("magatama", magatama.ToString());
		}
		if (path == "status/not_ad")
		{
			account.NotAd = true;
			return Ok("not_ad", "1", "magatama", account.Magatama.ToString());
		}
		// purchase/google: one order counts once
		string product = request.QueryString["product_id"] ?? "";
		string order = request.QueryString["order_id"] ?? "";
		if (order == "")
			return Ng("no order", "200");
		int candy = 0;
		if (product != NotAdProduct && !(product.StartsWith(CandyPrefix) && int.TryParse(product.Substring(CandyPrefix.Length), out candy)))
			return Ng("unknown product", "200");
		if (!orders.Add(order))
			return Ng("order already used", "200");
		if (product == NotAdProduct) account.NotAd = true;
		else account.Magatama += candy;
		return Ok("item_type", product, "magatama", account.Magatama.ToString(), "not_ad", account.NotAd ? "1" : "0");
	}

	static Dictionary<string, string> Ok(params string[] pairs)
	{
		Dictionary<string, string> d = new Dictionary<string, string> { { "status", "OK" } };
		for (int i = 0; i + 1 < pairs.Length; i += 2) d[pairs[i]] = pairs[i + 1];
		return d;
	}

	static Dictionary<string, string> Ng(string message, string code)
	{
		return new Dictionary<string, string> { { "status", "NG" }, { "message", message }, { "code", code } };
	}
}
