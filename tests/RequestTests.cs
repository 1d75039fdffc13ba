using UnityEngine;
using Xunit;

/// <summary>
/// The request core: a request sent through WebConnector is answered by the server
/// stand-in and its Ack applies the reply; the queue's rules and the loader rest on it.
/// </summary>
public class RequestTests
{
	/// <summary>Logs in with item 5 (design 1001) x3 in the inventory, through the login's getItem reply.</summary>
	static void LoginWithItem()
	{
		Play.Serve(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":5,\"_designId\":1001,\"_count\":3}]}"));
		Play.StartGame();
	}

	static void UseItem()
	{
		WWWUseItem www = WebConnector.Instance.Add<WWWUseItem>();
		www._inputParam._useItem = Global.Instance._GameData._inventory.getItemList()[0] as Item;
		www._inputParam._count = 1;
		www.Req();
	}

	static PopupCheckNet CheckNetPopup()
	{
		return PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet);
	}

	[Fact]
	public void UseItemReplyChangesInventory()
	{
		LoginWithItem();
		Assert.Equal(3, Global.Instance.GetInventory().GetItemCount(1001));
		Play.Serve(("content/item/useItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":5,\"_designId\":1001,\"_count\":2},{\"_idx\":0,\"_designId\":1,\"_count\":9000}]}"));

		UseItem();
		EngineLoop.RunSeconds(2);

		Assert.Equal(2, Global.Instance.GetInventory().GetItemCount(1001));
		Assert.Equal(9000, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void RequestsAreAnsweredInTheOrderSent()
	{
		LoginWithItem();
		Play.Serve(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":5,\"_designId\":1001,\"_count\":7}]}"),
			("content/item/useItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":5,\"_designId\":1001,\"_count\":2}]}"));

		WebConnector.Instance.Add<WWWGetItem>().Req();
		UseItem();
		EngineLoop.RunSeconds(2);

		Assert.Equal(2, Global.Instance.GetInventory().GetItemCount(1001));
	}

	/// <summary>
	/// A reply that is not success: a plain error code leaves the inventory as it was, drops the
	/// waiting requests (the getItem after it) and opens PopupCheckNet, whose button goes to Login;
	/// a username error only shows a message and counts as success, so the queue goes on.
	/// </summary>
	[Theory]
	[InlineData(WWWData.STATE.STATE_NOT_SYNC, 3, true)]
	[InlineData(WWWData.STATE.STATE_USERNAME_EXIST, 7, false)]
	public void FailingResultTakesTheAcksErrorPath(WWWData.STATE result, long count, bool checkNet)
	{
		LoginWithItem();
		Play.Serve(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":5,\"_designId\":1001,\"_count\":7}]}"),
			("content/item/useItem.json", "{\"_result\":" + (int)result + ",\"_listData\":[{\"_idx\":5,\"_designId\":1001,\"_count\":0}]}"));

		UseItem();
		WebConnector.Instance.Add<WWWGetItem>().Req();
		EngineLoop.RunSeconds(2);

		Assert.Equal(count, Global.Instance.GetInventory().GetItemCount(1001));
		Assert.Equal(checkNet, CheckNetPopup() != null);
		if (checkNet)
		{
			Assert.Equal(PopupCheckNet.eState.ChangeScene, CheckNetPopup().getState());
			Play.Click("ChangeScene");
			Assert.Equal("Login", EngineLoop.ActiveScene);
		}
	}

	/// <summary>
	/// A scene change waits on its loader: the scene is built again once every request of the
	/// loader is answered; when one fails, the rest are dropped and the loader never completes.
	/// </summary>
	[Theory]
	[InlineData(0, true)]
	[InlineData(3, false)]
	public void LoaderCompletesWhenAllItsRequestsAnswered(int result, bool loaded)
	{
		LoginWithItem();
		SceneBase world = SceneDirector.GetCurScene();
		Play.Serve(("content/Storage/getStorageCount.json", "{\"_result\":" + result + "}"));

		SceneDirector.ChangeScene("World");
		EngineLoop.RunSeconds(3);

		Assert.Equal(loaded, SceneDirector.GetCurScene() != world);
		Assert.Equal(loaded, WebConnector.Instance._WWWLoader.Count == 0);
		Assert.Empty(EngineLoop.Errors);
	}
}
