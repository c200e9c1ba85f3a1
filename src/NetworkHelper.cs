/*
 * Runs GET requests one at a time from a static queue. GetRequest enqueues a request and, when no
 * queue coroutine is running, starts ExecuteQueue on the caller's MonoBehaviour. ExecuteQueue
 * dequeues each request, launches WaitForRequest on that request's own MonoBehaviour, and polls
 * the shared requesting flag every fixed update. WaitForRequest calls fail on a network error or
 * any code other than 200. Otherwise it calls success with the body text one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkHelper
{
    struct RequestOperation
    {
        public string uri;
        public System.Action<String> success;
        public System.Action<long, String> fail;
        public MonoBehaviour monoBehavior;
    }

    private static Queue<RequestOperation> requestQueue = new Queue<RequestOperation>();

    private static Coroutine queueCoroutine;
    private static bool requesting = false;

    public static void GetRequest(
        string uri
        , System.Action<String> success
        , System.Action<long, String> fail
        , MonoBehaviour monoBehavior)
    {
        RequestOperation operation;

        operation.uri = uri;
        operation.success = success;
        operation.fail = fail;
        operation.monoBehavior = monoBehavior;

        requestQueue.Enqueue(operation);

        if (queueCoroutine == null)
        {
            // The queue coroutine runs on the first caller's MonoBehaviour, and queueCoroutine is
            // cleared only when the queue drains.
            queueCoroutine = monoBehavior.StartCoroutine(ExecuteQueue());
        }
    }

    private static IEnumerator ExecuteQueue()
    {
        while (requestQueue.Count > 0)
        {
            RequestOperation request = requestQueue.Dequeue();
            requesting = true;

            request.monoBehavior.StartCoroutine(WaitForRequest(request));

            while (requesting)
                yield return new WaitForFixedUpdate();
        }

        queueCoroutine = null;
    }

    private static IEnumerator WaitForRequest(RequestOperation requestOperation)
    {
        bool requestErrorOccurred = false;

        UnityWebRequest request = UnityWebRequest.Get(requestOperation.uri);

        yield return request.Send();

        // Clearing requesting here lets ExecuteQueue start the next request while this one is
        // still reporting its result.
        requesting = false;

        if (request.isError)
        {
            requestErrorOccurred = true;

            requestOperation.fail(request.responseCode, request.error);
        }
        else
        {
            if (request.responseCode != 200)
            {
                requestErrorOccurred = true;

                requestOperation.fail(request.responseCode, request.error);
            }

            if (!requestErrorOccurred)
            {
                yield return null;

                requestOperation.success(request.downloadHandler.text);
            }
        }

        request.Dispose();
    }
}
