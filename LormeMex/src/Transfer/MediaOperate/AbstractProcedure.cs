/*
 * Base class for an operation that is checked on the calling thread and then does its work on a
 * thread-pool thread, reporting outcomes through events. StartProcedure asks the SoftwareInfo
 * singleton first; when CheckSoftwareIsNotSupportiTunes returns true it raises
 * ProductLimitShowEvent with "UpdateProduct" instead of running. Otherwise it calls InitProcedure
 * and, only when that returns true, invokes DoThreadStart asynchronously with ProcedureComplete as
 * the callback. DoThreadStart turns any exception from DoProcedure into ProcedureErrorEvent plus
 * an error log entry, and Dispose ends the pod's sync session through OnDispose.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.Remoting.Messaging;
using LormeMex.Parsers.iTunesDB;
using LormeMex.Transfer.MediaTrans;
using LormeMex.Exceptions;
using VelraLixTools.RegisterInfo;
using VelraLixTools.SysLog;

namespace LormeMex.Transfer.MediaOperate
{
    public abstract class AbstractProcedure : IDisposable
    {
        /// <summary>
        /// The complete, error, message and single-complete handlers share one shape: a message id
        /// plus optional parameters, raised through the protected On... methods.
        /// </summary>
        public delegate void ProcedureCompeleteHandler(string messID, params object[] parms);

        public delegate void ProcedureErrorHandler(string messID, params object[] parms);

        public delegate void ProcedureMessageHandler(string messID, params object[] parms);

        public delegate void ProductLimitShowHandle(IPod pod, string shareDialogName);

        public delegate void RemoveCollectionHandle(long TrackDBId);
        // Events
        public event ProcedureCompeleteHandler ProcedureCompeleteEvent;

        public event ProcedureErrorHandler ProcedureErrorEvent;
        public event ProcedureMessageHandler ProcedureMessageEvent;

        public event ProductLimitShowHandle ProductLimitShowEvent;
        public event RemoveCollectionHandle RemoveCollectionEvent;
        public delegate void SingleCompeleteHandler(string messID, params object[] parms);
        // Events
        public event SingleCompeleteHandler SingleCompeleteEvent;
        // Fields
        public int currCount = 0;
        public AutoResetEvent detailCollectedEvent = new AutoResetEvent(false);
        public List<Track> DelTracks = new List<Track>();
        protected IPod pod = null;
        protected SoftwareInfo software;
        protected HashSet<MediaType> rebindSet = new HashSet<MediaType>();
        /// <summary>
        /// When true, the subclass skips its work; DeletePhotos checks it in DoProcedure.
        /// </summary>
        protected bool threadBreak = false;
        /// <summary>
        /// Captured by DoThreadStart as the pool thread that runs DoProcedure, so event handlers
        /// raised from DoProcedure run on that thread.
        /// </summary>
        protected Thread threadHandle;
        public int totalCount = 0;
        private LormeMex.Transfer.MediaTrans.AirSync airsync;

        protected AbstractProcedure()
        {
        }
        public delegate void ThreadProcedureHanlder();
        private void DoThreadStart()
        {
            threadHandle = Thread.CurrentThread;
            try
            {
                this.DoProcedure();
            }
            catch (BaseCalrivioTransLibException ie)
            {
                // Library exceptions carry their own message id and parameters, which go straight
                // to subscribers; any other exception is reported as a generic unknown-error id
                // with null parameters.
                this.OnProcedureErrorEvent(ie.MessageId, ie.MsgParas);
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ie.StackTrace, ie.Message), LogMessager.LogMessageType.Error);
            }
            catch (Exception e)
            {
                this.OnProcedureErrorEvent("MSG_SystemError_Unknown_Error", null);
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", e.StackTrace, e.Message), LogMessager.LogMessageType.Error);
            }
        }
        public void Dispose()
        {
            this.OnDispose();
        }
        protected abstract void DoProcedure();
        protected abstract bool InitProcedure();
        /// <summary>
        /// Ends the pod sync session that subclasses may open in InitProcedure; an override that
        /// skips the base call leaves that session open.
        /// </summary>
        protected virtual void OnDispose()
        {
            if (this.pod != null)
            {
                this.pod.EndSync();
            }
            GC.Collect();
        }
        protected virtual void OnProcedureCompeleteEvent(string messID, params object[] parms)
        {
            // Each On... raiser checks for subscribers first, so raising an event with no handlers
            // attached does nothing.
            if (this.ProcedureCompeleteEvent != null)
            {
                this.ProcedureCompeleteEvent(messID, parms);
            }
        }
        protected virtual void OnProcedureErrorEvent(string messID, params object[] parms)
        {
            if (this.ProcedureErrorEvent != null)
            {
                this.ProcedureErrorEvent(messID, parms);
            }
        }
        protected virtual void OnProcedureMessageEvent(string messID, params object[] parms)
        {
            if (this.ProcedureMessageEvent != null)
            {
                this.ProcedureMessageEvent(messID, parms);
            }
        }
        protected virtual void OnProductLimitShowEvent(IPod pod, string shareDialogName)
        {
            if (this.ProductLimitShowEvent != null)
            {
                this.ProductLimitShowEvent(pod, shareDialogName);
            }
        }
        protected virtual void OnRemoveCollectionEvent(long DBId)
        {
            if (this.RemoveCollectionEvent != null)
            {
                this.RemoveCollectionEvent(DBId);
            }
        }
        protected virtual void OnSingleCompeleteEvent(string messID, params object[] parms)
        {
            if (this.SingleCompeleteEvent != null)
            {
                this.SingleCompeleteEvent(messID, parms);
            }
        }
        protected void ProcedureComplete(IAsyncResult ar)
        {
            // BeginInvoke callback: EndInvoke must be called on the same delegate to finish the
            // asynchronous call, and AsyncResult.AsyncDelegate recovers it without storing it in a
            // field.
            AsyncResult ex = (AsyncResult)ar;
            ThreadProcedureHanlder strHandler = (ThreadProcedureHanlder)ex.AsyncDelegate;
            strHandler.EndInvoke(ar);
            
            GC.Collect();
        }
        public virtual void StartProcedure()
        {
            software = SoftwareInfo.getInstence();
            if (!software.CheckSoftwareIsNotSupportiTunes())
            {
                // A false result stops here: no thread is started and DoProcedure never runs.
                if (!this.InitProcedure())
                {
                    return;
                }
                ThreadProcedureHanlder strHandler = new ThreadProcedureHanlder(this.DoThreadStart);
                AsyncCallback ex = new AsyncCallback(this.ProcedureComplete);
                // Runs DoThreadStart on a thread-pool thread, so StartProcedure returns at once;
                // the outcome arrives only through the events.
                strHandler.BeginInvoke(ex, null);
            }
            else
            {
                this.OnProductLimitShowEvent(pod, "UpdateProduct");
            }
        }
    }
}
