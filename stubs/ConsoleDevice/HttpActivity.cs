// Part of the stand-in phone: counts the app's web requests in flight, from the events the
// runtime's HTTP client publishes, so that the phone knows when it is waiting on the network.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace ConsoleDevice
{
    /// <summary>
    /// Web requests started and not yet finished, in this process.
    /// </summary>
    sealed class HttpActivity : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        const string ListenerName = "HttpHandlerDiagnosticListener";
        const string RequestActivity = "System.Net.Http.HttpRequestOut";
        int _inFlight;

        public HttpActivity()
        {
            DiagnosticListener.AllListeners.Subscribe(this);
        }

        public int InFlight => Volatile.Read(ref _inFlight);

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == ListenerName)
            {
                listener.Subscribe(this, name => name.StartsWith(RequestActivity, StringComparison.Ordinal));
            }
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == RequestActivity + ".Start")
            {
                Interlocked.Increment(ref _inFlight);
            }
            else if (value.Key == RequestActivity + ".Stop")
            {
                Interlocked.Decrement(ref _inFlight);
            }
        }

        void IObserver<DiagnosticListener>.OnCompleted()
        {
        }

        void IObserver<DiagnosticListener>.OnError(Exception error)
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnCompleted()
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnError(Exception error)
        {
        }
    }
}
