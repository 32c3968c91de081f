/*
 * Requests activities for a visitor and a set of result IDs from the "getactivitiesbyid" endpoint
 * in the app configuration. Send passes the message to LegoAPI, which runs LoadData as its
 * coroutine. LoadData waits for the request, parses the body as JSON, stops LegoAPI's current
 * routine and builds a response from the JSON and the three pins. CallError stops the same routine
 * and reports a response built from null data.
 */
using System;
using System.Collections;
using System.Text;
using LitJson;
using UnityEngine;

public class MessageVisitorActivities : IMessage<MessageVisitorActivitiesResponse>
{
	private string pinOrder;
	private string pinVisitor;
	private string pinBrick;
	private string[] resultIDs;

	public MessageVisitorActivities(string pinOrder, string pinVisitor, string pinBrick, string[] resultIDs)
	{
		this.pinOrder = pinOrder;
		this.pinVisitor = pinVisitor;
		this.pinBrick = pinBrick;
		this.resultIDs = resultIDs;
	}

	public void Send(Action<MessageVisitorActivitiesResponse> OnComplete)
	{
		LegoAPI.Instance.SendMessage(this, OnComplete);
	}

	public void CallError(Action<MessageVisitorActivitiesResponse> OnComplete)
	{
		LegoAPI.Instance.StopCoroutine(LegoAPI.CurrentRoutine);
		LegoAPI.CurrentRoutine = null;
		OnComplete(new MessageVisitorActivitiesResponse(null, pinOrder, pinVisitor, pinBrick));
	}

	public IEnumerator LoadData(Action<MessageVisitorActivitiesResponse> OnComplete)
	{
		string url = UnityUtilities.LegoAppConfig.Endpoints["getactivitiesbyid"];

		Debug.Log(url);

		WWW data = LegoAPI.BuildUrlRequest(url, pinOrder, pinVisitor, pinBrick, resultIDs);
		yield return data;

        Debug.Log(data.text);

		JsonData json = null;
		// An empty body, or one that is not JSON, leaves json null, which the response treats
		// through LegoAPI.IsSuccesfullyLoaded.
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

		// The routine is stopped and cleared before the callback, so the callback can start a new
		// request.
		LegoAPI.Instance.StopCoroutine(LegoAPI.CurrentRoutine);
		LegoAPI.CurrentRoutine = null;
		OnComplete(new MessageVisitorActivitiesResponse(json, pinOrder, pinVisitor, pinBrick));
	}

	/// <summary>
	/// Joins the IDs with commas after a "resultIds=" prefix: {"a", "b"} gives "resultIds=a,b", and
	/// an empty array gives the prefix alone.
	/// </summary>
	private string BuildResultsString()
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("resultIds=");

		for (int i = 0; i < resultIDs.Length; i++)
		{
			builder.Append(resultIDs[i]);
			if (i < resultIDs.Length - 1)
			{
				builder.Append(",");
			}
		}
		return builder.ToString();
	}

	public bool IsSuccessful(JsonData json)
	{
	   // Any reply holding an "errorMessage" key counts as failed, whatever its other content.
	   return !json.Keys.Contains("errorMessage");
	}
}
