// Stand-in for the host program's utilities: work off the UI thread, and serialization.
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace JSON.GTA.Utilities
{
    /// <summary>
    /// Runs a call off the UI thread, then hands its outcome to a callback on the application's
    /// UI thread.
    /// </summary>
    public static class ThreadProxy
    {
        public static void Execute<TResult>(Func<TResult> func, Action<ThreadProxyCallbackResult> callback)
        {
            Run(() => func(), callback);
        }

        public static void Execute<T, TResult>(Func<T, TResult> func, T arg, Action<ThreadProxyCallbackResult> callback)
        {
            Run(() => func(arg), callback);
        }

        public static void Execute<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2, Action<ThreadProxyCallbackResult> callback)
        {
            Run(() => { action(arg1, arg2); return null; }, callback);
        }

        private static void Run(Func<object> call, Action<ThreadProxyCallbackResult> callback)
        {
            Dispatcher dispatcher = Application.Current.Dispatcher;
            ThreadPool.QueueUserWorkItem(state =>
            {
                object result = null;
                Exception error = null;
                try
                {
                    result = call();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                dispatcher.BeginInvoke(callback, new ThreadProxyCallbackResult(result, error));
            });
        }
    }

    public class ThreadProxyCallbackResult
    {
        public ThreadProxyCallbackResult(object result, Exception error)
        {
            Result = result;
            Error = error;
        }

        public object Result { get; private set; }
        /// <summary>
        /// The exception that the call threw, or null.
        /// </summary>
        public Exception Error { get; private set; }
        public bool HasError { get { return Error != null; } }
    }

    public enum SerializeType
    {
        Json
    }

    public static class SerializeHelper
    {
        /// <summary>
        /// The JSON text of a [DataContract] object.
        /// </summary>
        public static string Serialize<T>(T obj, SerializeType type)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(stream, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
