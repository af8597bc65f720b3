using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Accounts: the forgotten password opens a recovery page on this machine.</summary>
public class ForgotTests : JobTest
{
	[Fact]
	public void ForgottenPasswordOpensTheRecoveryPage()
	{
		SettingsData.SaveProtocolOpen(1);
		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UIGlue>() != null, 20));
		Tap("/UIRoot/M3UIGlue/acctButton");
		RunUntilShown("/UIRoot/ACCOUNT_Select/gotPwdButton", 5);
		Tap("/UIRoot/ACCOUNT_Select/gotPwdButton");
		RunUntilShown("/UIRoot/M3Url/okButton", 5);

		// the address its button opens (a page in a browser, so not tapped here)
		string url = (string)typeof(M3Url).GetField("onURLBtnAct", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(M3UI2DParent.Find<M3Url>());
		Assert.Equal("http://" + GameServer.k_host + ":" + server.Port + "/iforgot", url);
		using (HttpClient http = new HttpClient())
		{
			HttpResponseMessage page = http.GetAsync(url).Result;
			Assert.True(page.IsSuccessStatusCode);
			Assert.Equal("text/html", page.Content.Headers.ContentType.MediaType);
			Assert.Contains("--account NAME --password PASSWORD", page.Content.ReadAsStringAsync().Result);
		}
		AssertNoScriptException();
	}
}
