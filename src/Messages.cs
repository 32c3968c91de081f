/*
 * A message hands its typed response, which reports success, to callbacks via Send, CallError or
 * LoadData's enumerator.
 */
using System;
using System.Collections;

public interface IMessageResponse
{
	bool IsSuccessful();
}

public interface IMessage<T> where T : IMessageResponse
{
	void Send(Action<T> OnComplete);
	void CallError(Action<T> OnComplete);
	IEnumerator LoadData(Action<T> OnComplete);
}
