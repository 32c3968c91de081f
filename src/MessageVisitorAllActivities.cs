/*
 * Requests all activities for a visitor, identified by order, visitor and brick pins, from the
 * "getallactivitiesforvisitor" endpoint. Send hands the message to LegoAPI. LoadData waits for the
 * request, parses a non-empty body as JSON, stops LegoAPI's current routine and passes a response
 * to OnComplete. CallError stops the routine and reports a response built from null data.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

public class MessageVisitorAllActivities : IMessage<MessageVisitorAllActivitiesResponse>
{
	private string pinOrder;

	private string pinVisitor;

	private string pinBrick;

	public MessageVisitorAllActivities(string pinOrder, string pinVisitor, string pinBrick)
	{
		this.pinOrder = pinOrder;
		this.pinVisitor = pinVisitor;
		this.pinBrick = pinBrick;
	}

	public void Send(Action<MessageVisitorAllActivitiesResponse> OnComplete)
	{
		LegoAPI.Instance.SendMessage(this, OnComplete);
	}

	public void CallError(Action<MessageVisitorAllActivitiesResponse> OnComplete)
	{
		LegoAPI.Instance.StopCoroutine(LegoAPI.CurrentRoutine);
		LegoAPI.CurrentRoutine = null;
		OnComplete.Invoke(new MessageVisitorAllActivitiesResponse(null, pinOrder, pinVisitor, pinBrick));
	}

	public IEnumerator LoadData(Action<MessageVisitorAllActivitiesResponse> OnComplete)
	{
		string url = UnityUtilities.LegoAppConfig.Endpoints["getallactivitiesforvisitor"];

		Debug.Log(url);

		WWW data = LegoAPI.BuildUrlRequest(url, pinOrder, pinVisitor, pinBrick);
		yield return data;

		Debug.Log(data.text);

		// A parse failure is only logged, so the response is built from null JSON, just as with an
		// empty body.
		JsonData json = null;
		if (!String.IsNullOrEmpty(data.text))
		{
			try
			{
				json = JsonMapper.ToObject(data.text);
			}
			catch (JsonException e)
			{
				Debug.Log(e.Message);
			}
		}

		LegoAPI.Instance.StopCoroutine(LegoAPI.CurrentRoutine);
		LegoAPI.CurrentRoutine = null;

        OnComplete.Invoke(new MessageVisitorAllActivitiesResponse(json, pinOrder, pinVisitor, pinBrick));
    }
}
