/*
 * Base class for media transfer jobs: it keeps byte and item counters, raises progress, error and
 * completion events through protected On... methods, and runs one fixed flow in DoThreadStart.
 * That flow calls PrepareData, then, for SyncCtrType.AddFile, reports the item count and refreshes
 * device capacity, then calls StartTransfer. A false PrepareData or any exception is reported as
 * stopped and completed, followed by EndSync. A timer started by OpenTimer turns the bytes summed
 * by OnFileCopyProgress into TransferRate, from which TotalTime is estimated. Cancellation only
 * raises threadBreak, exposed through ThreadBreak, and Dispose ends the sync and clears
 * per-transfer state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using System.IO;
using System.Timers;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Runtime.Remoting.Messaging;
using LormeMex.Transfer.MediaTrans;
using LormeMex.Parsers;
using VelralixParsing;
using VelraLixTools;
using LormeMex.Parsers.iTunesDB;
using System.Diagnostics;
using LormeMex.Exceptions;
using VelraLixTools.SysLog;

namespace LormeMex.Transfer.MediaTrans
{
	/// <summary>
	/// Subclasses supply PrepareData and StartTransfer; startProgress runs the whole flow on the
	/// caller's thread.
	/// </summary>
	public abstract class AbstractProgress : IDisposable
	{
		public delegate void ProgressThreadHanlder();
		public delegate void ProgressValueHandler(long transVal);
		public delegate void ProgressFileNameHandler(string fileName);
		/// <summary>
		/// Although declared with one params array, OnFileProgressCompleteEvent invokes this with a
		/// bool closeflag in front, so handlers receive closeflag packed as the first array
		/// element.
		/// </summary>
		public delegate void FileProgressCompleteHandle(string messID, params object[] parms);
		public delegate void FileProgressMessageHandler(string messID, params object[] parms);
		public delegate void FileErrorMessageHandler(string messID, params object[] parms);
		public delegate void FileTotalProgressMessageHandler(string messID, params object[] parms);
		public delegate void CancelSyncHandler();
		public delegate void TransferFileCountHandler(double transCount);
		public delegate void StartProgressHandler();
		public delegate void InputPassCodeMessageHandler(IPod ipod); //添加协议删除时需要输入密码
		public delegate void CurrentTransferTypeHandler(string typeName);//当前传输类型
		public delegate void SyncCigErrorMsgHandler(int errorCode);
		public delegate void TrackFileIsExistHandler(bool IsExist, int TrackId);
		public delegate void TrackCreateCompletedHandler(object completeObj);//创建完成

		public event ProgressValueHandler ProgressValueEvent;//进度
		public event ProgressFileNameHandler ProgressFileNameEvent;//当前文件名
		public event FileProgressCompleteHandle FileProgressCompleteEvent;//当前文件传输结束
		public event FileProgressMessageHandler FileProgressMessageEvent;//文件传输过程中提示
		public event FileErrorMessageHandler FileErrorMessageEvent;//文件传输错误
		public event FileTotalProgressMessageHandler FileTotalProgressMessageEvent;//总的传输错误提示
		public event CancelSyncHandler CancelSyncEvent;//取消传输事件.
		public event TransferFileCountHandler TransferFileCountEvent;//要传输的文件总数.
		public event StartProgressHandler StartProgressEvent;//传输开始
		public event InputPassCodeMessageHandler InputPassCodeMessageEvent;//设备输入协议事件
		public event CurrentTransferTypeHandler CurrentTransferTypeEvent;//当前传输类型
		public event SyncCigErrorMsgHandler SyncCigErrorMsgEvent;//SyncCigErrorMsgEvent
		public event TrackFileIsExistHandler TrackFileIsExistEvent;
		public event TrackCreateCompletedHandler TrackCreateCompletedEvent;

		/// <summary>
		/// Set per file by OnFileCopyProgress and CalculateFileSize; holds the latest file's size
		/// only.
		/// </summary>
		protected long currentFileSize;
		protected long currentFileCopidSize;
		protected string SourceIdentify;//媒体资料的唯一识别串
		protected string DesIdentify;//媒体资料的唯一识别串
		/// <summary>
		/// TotalItem is what DoThreadStart reports as the file count for AddFile runs, read after
		/// PrepareData returns.
		/// </summary>
		protected double CurrentItem;
		protected double TotalItem;
		/// <summary>
		/// The thread that last entered DoThreadStart; null until then, and SuspendThread and
		/// ResumeThread do nothing while it is null.
		/// </summary>
		protected Thread threadHandle = null;
		protected bool threadBreak = false;
		/// <summary>
		/// Running sum of every size passed to CalculateFileSize; nothing here resets it, so each
		/// call adds to it again.
		/// </summary>
		protected long transTotalSize = 0;

		//计算传较率用
		protected long CopidByte = 0;
		/// <summary>
		/// Bytes per TakeTime unit, rewritten on every timer tick; zero until the second tick.
		/// </summary>
		protected double TransferRate = 0;
		/// <summary>
		/// Grows by 0.01 per 10 ms tick, so it tracks elapsed seconds nominally.
		/// </summary>
		protected double TakeTime = 0;
		public System.Timers.Timer CalculateTimer;
		public IPod currPod;

		protected VelraLixTools.RegisterInfo.SoftwareInfo software;

		public SyncCtrType CtrType = SyncCtrType.None;//传输类型

		public bool IsDo = true;//是不是需要进行导入到itunes中的ipod移动硬盘（页面上都需要进行选择）

		/// <summary>
		/// Starts unsignaled; as an AutoResetEvent, each Set releases one waiter and then resets
		/// itself.
		/// </summary>
		public AutoResetEvent detailCollectedEvent = new AutoResetEvent(false);//同步用

		/// <summary>
		/// 文件类型对应表
		/// </summary>
		public Dictionary<string, MediaType> OperateTypeDict = new Dictionary<string, MediaType>();

		protected long TotalTime;

		/// <summary>
		/// Called per copied chunk: totalsize and copiedsize describe the current file, byteCopy is
		/// the chunk length added to the rate counter.
		/// </summary>
		protected virtual void OnFileCopyProgress(long totalsize, long copiedsize, int byteCopy)
		{
			currentFileSize = totalsize;
			currentFileCopidSize = copiedsize;

			CopidByte += byteCopy;

			if (TransferRate > 0)
			{
				// The estimate divides all queued bytes, not the remaining ones, by the rate; e.g.
				// transTotalSize 10,000,000 at TransferRate 2,000,000 gives TotalTime 5, whatever
				// has already been copied.
				TotalTime = long.Parse(Math.Floor(transTotalSize / TransferRate).ToString());
			}
			else
			{
				TotalTime = 0;
			}
		}

		/// <summary>
		/// Each call adds to the total, so registering the same file twice counts it twice.
		/// </summary>
		protected void CalculateFileSize(long fileSize)
		{
			currentFileSize = fileSize;
			transTotalSize += currentFileSize;
		}
		protected void CalculateFileSize(uint fileSize)
		{
			currentFileSize = fileSize;
			transTotalSize += currentFileSize;
		}

		/// <summary>
		/// A missing file changes nothing; an existing file whose length cannot be read counts as 0
		/// bytes.
		/// </summary>
		protected void CalculateFileSize(string path)
		{
			long fileSize = 0;
			if (System.IO.File.Exists(path))
			{
				try
				{
					FileInfo fileInfo = new FileInfo(path);
					fileSize = fileInfo.Length;
				}
				catch
				{
					fileSize = 0;
				}

				currentFileSize = fileSize;
				transTotalSize += currentFileSize;
			}
		}


		/// <summary>
		/// Runs on a thread-pool thread for every tick. The rate is computed before TakeTime grows,
		/// so the first tick yields 0; e.g. after 100 ticks TakeTime is 1.0, and with CopidByte
		/// 5,000,000 the next tick sets TransferRate to 5,000,000.
		/// </summary>
		protected void CalculateTimer_Elapsed(object sender, ElapsedEventArgs e)
		{

			if (TakeTime > 0)
			{
				TransferRate = CopidByte / TakeTime;
			}
			else
			{
				TransferRate = 0;
			}

			TakeTime += 0.01;
		}
		/// <summary>
		/// Creates and starts a new timer on each call; EndSync stops it and CleanTransferData
		/// disposes it.
		/// </summary>
		public void OpenTimer()
		{
			CalculateTimer = new System.Timers.Timer();
			// Must stay in step with the 0.01 added to TakeTime per tick, or TransferRate changes
			// scale.
			CalculateTimer.Interval = 10.00; //单位是毫秒
			CalculateTimer.Elapsed += new ElapsedEventHandler(this.CalculateTimer_Elapsed);
			CalculateTimer.Start();

		}


		/// <summary>
		/// 取消传输
		/// </summary>
		public void CancelTransfer()
		{
			// Only sets the flag; unlike SyncCancel it does not call EndSync, so the timer and the
			// device sync keep running until the transfer code stops.
			threadBreak = true;
		}
		#region 法方法

		/// <summary>
		/// Completion callback for BeginInvoke on a ProgressThreadHanlder; any other delegate makes
		/// the cast throw. EndInvoke rethrows whatever the asynchronous call threw.
		/// </summary>
		protected void ProgressComplete(IAsyncResult ar)
		{
			AsyncResult result = (AsyncResult)ar;
			ProgressThreadHanlder caller = (ProgressThreadHanlder)result.AsyncDelegate;
			caller.EndInvoke(ar);
		}


		/// <summary>
		/// 进度条的数值发生变化
		/// </summary>
		/// <param name="transVal"></param>
		protected virtual void OnProgressValueEvent(long transVal)
		{
			// Each On... method checks for subscribers because invoking an event with none throws
			// NullReferenceException; handlers run synchronously on the raising thread.
			if (ProgressValueEvent != null)
			{
				ProgressValueEvent(transVal);
			}
		}
		/// <summary>
		/// 当前传输的文件名发生变化
		/// </summary>
		/// <param name="fileName"></param>
		protected virtual void OnProgressFileNameEvent(string fileName)
		{
			if (ProgressFileNameEvent != null)
			{
				ProgressFileNameEvent(fileName);
			}
		}

		/// <summary>
		/// 和文件信息相关的提示
		/// </summary>
		/// <param name="messID">文件不能全部复制到标识</param>
		/// <param name="parms">文件名称或其他</param>
		protected virtual void OnFileProgressMessageEvent(string messID, params object[] parms)
		{
			if (FileProgressMessageEvent != null)
			{
				FileProgressMessageEvent(messID, parms);
			}
		}
		/// <summary>
		/// 和文件信息相关的错误
		/// </summary>
		/// <param name="messID">文件不能全部复制到标识</param>
		/// <param name="parms">文件名称或其他</param>
		protected virtual void OnFileErrorMessageEvent(string messID, params object[] parms)
		{
			if (FileErrorMessageEvent != null)
			{
				FileErrorMessageEvent(messID, parms);
			}
		}

		/// <summary>
		/// 当前文件传输完成后要进行的处理
		/// </summary>
		protected virtual void OnFileProgressCompleteEvent(string messID, bool closeflag, params object[] parms)
		{
			if (FileProgressCompleteEvent != null)
			{
				// The array handlers receive is {closeflag, parms}; e.g. the call
				// ("MSG_COM_Transfer_Completed", false, null) arrives as {false, null}.
				FileProgressCompleteEvent(messID, closeflag, parms);

				//--- 记录进度时间
				this.EndSync();

				//清除内存
				GC.Collect();
			}
		}

		/// <summary>
		/// 整个传输完成后对提示信息的处理
		/// </summary>
		/// <param name="messID"></param>
		/// <param name="parms"></param>
		protected virtual void OnFileTotalProgressMessageEvent(string messID, params object[] parms)
		{
			if (FileTotalProgressMessageEvent != null)
			{
				FileTotalProgressMessageEvent(messID, parms);
			}
		}

		/// <summary>
		/// 用户取消同步.
		/// </summary>
		protected virtual void OnSyncCancelled(object sender, EventArgs e)
		{
			// The flag is set before the event fires, so handlers already see the transfer as
			// cancelled.
			threadBreak = true;
			if (this.CancelSyncEvent != null)
			{
				CancelSyncEvent();
			}
		}

		/// <summary>
		/// 通知文件传输的总数.
		/// </summary>
		/// <param name="transCount"></param>
		protected virtual void OnTransferFileCountEvent(double transCount)
		{
			if (this.TransferFileCountEvent != null)
			{
				TransferFileCountEvent(transCount);
			}
		}

		/// <summary>
		/// 开始传输.
		/// </summary>
		protected virtual void OnStartProgressEvent()
		{
			if (this.StartProgressEvent != null)
			{
				StartProgressEvent();
			}
		}

		/// <summary>
		/// 添加协议删除时需要输入密码
		/// </summary>
		/// <param name="ipod"></param>
		protected virtual void OnInputPassCodeMessageEvent(IPod ipod)
		{
			if (this.InputPassCodeMessageEvent != null)
			{
				InputPassCodeMessageEvent(ipod);
			}
		}
		/// <summary>
		/// 检测包含文件的类型
		/// </summary>
		/// <param name="mediaType"></param>
		public void CheckImportFileType(String mediaType)
		{

			// Maps a type name to a dictionary key: "Ringtone" and "VoiceMemo" keep their own
			// names, "PDFBooks" and "Books" share the Books key, and any other string, null
			// included, falls to Audio. Keys already present are skipped, so repeated calls add
			// nothing.
			switch (mediaType)
			{
				case "Ringtone":
					//当类型已经包含的时候，不用再重复添加
					if (!OperateTypeDict.ContainsKey(mediaType))
					{
						//如果是Ringtone类型会预先存进MediaType.Ringtone
						if (mediaType == "Ringtone")
							OperateTypeDict.Add(mediaType, MediaType.Ringtone);
						else
							OperateTypeDict.Add(mediaType, MediaType.VoiceMemo);
					}
					break;
				case "VoiceMemo":
					if (!OperateTypeDict.ContainsKey(mediaType))
					{
						//如果是Ringtone类型会预先存进MediaType.Ringtone
						if (mediaType == "Ringtone")
							OperateTypeDict.Add(mediaType, MediaType.Ringtone);
						else
							OperateTypeDict.Add(mediaType, MediaType.VoiceMemo);
					}
					break;
				case "PDFBooks":
					if (!OperateTypeDict.ContainsKey(MediaType.Books.ToString()))
						OperateTypeDict.Add(MediaType.Books.ToString(), MediaType.Books);
					break;
				case "Books":
					if (!OperateTypeDict.ContainsKey(MediaType.Books.ToString()))
						OperateTypeDict.Add(MediaType.Books.ToString(), MediaType.Books);
					break;
				case "Photo":
					if (!OperateTypeDict.ContainsKey(MediaType.Photo.ToString()))
						OperateTypeDict.Add(MediaType.Photo.ToString(), MediaType.Photo);
					break;
				case "App":
					if (!OperateTypeDict.ContainsKey(MediaType.App.ToString()))
						OperateTypeDict.Add(MediaType.App.ToString(), MediaType.App);
					break;
				default:
					if (!OperateTypeDict.ContainsKey(MediaType.Audio.ToString()))
						OperateTypeDict.Add(MediaType.Audio.ToString(), MediaType.Audio);
					break;
			}
		}

		/// <summary>
		/// The int is cast to MediaType and answered from currPod.DeviceInfo, so currPod must be
		/// set. AudioAndVideo answers like Audio, VideoPodcast needs both podcast and video
		/// support, and unlisted values return false.
		/// </summary>
		protected bool CheckSupportMediaType(int MediaTypeInt, bool IsVideo)
		{
			switch ((MediaType)MediaTypeInt)
			{
				case MediaType.Audio:
				case MediaType.AudioAndVideo:
					return currPod.DeviceInfo.IsSupportMusic;
				case MediaType.Video:
					return currPod.DeviceInfo.IsSupportMovie;
				case MediaType.Podcast:
					return currPod.DeviceInfo.IsSupportiPodcast;
				case MediaType.VideoPodcast:
					return currPod.DeviceInfo.IsSupportiPodcast && currPod.DeviceInfo.IsSupportVideo;
				case MediaType.Audiobook:
					return currPod.DeviceInfo.IsSupportAudioBook;
				case MediaType.MusicVideo:
					return currPod.DeviceInfo.IsSupportMV;
				case MediaType.iTunesU:
				case MediaType.Video | MediaType.iTunesU:
					if (IsVideo == false)
						return currPod.DeviceInfo.IsSupportiTunesU;
					return currPod.DeviceInfo.IsSupportiTunesU;
				case MediaType.Ringtone:
					return currPod.DeviceInfo.IsSupportRingtone;
				case MediaType.TVShow:
				case MediaType.TVAndMusic:
					return currPod.DeviceInfo.IsSupportTVShow;
				case MediaType.Books:
				case MediaType.PDFBooks:
					return currPod.DeviceInfo.IsSupportIBook;
				default:
					return false;
			}

		}
		#endregion

		/// <summary>
		/// Returning false sends DoThreadStart down the stopped path without calling StartTransfer.
		/// </summary>
		public abstract bool PrepareData();
		/// <summary>
		/// 同步过程中清除和CTRFile相关的缓存.
		/// </summary>
		private void CleanTransferData()
		{
			this.CtrType = SyncCtrType.None;
			this.currPod = null;
			this.SourceIdentify = null;
			this.DesIdentify = null;
			this.OperateTypeDict.Clear();
			if (this.CalculateTimer != null)
			{
				this.CalculateTimer.Dispose();
				this.CalculateTimer = null;
			}
			GC.Collect();
		}
		/// <summary>
		/// Acts on the thread recorded by the last DoThreadStart.
		/// </summary>
		public void ResumeThread()
		{
			if (threadHandle != null)
			{
				threadHandle.Resume();
			}
		}
		/// <summary>
		/// 暂停传输
		/// </summary>
		public void SuspendThread()
		{
			if (threadHandle != null)
			{
				threadHandle.Suspend();
			}
		}
		/// <summary>
		/// Ends the sync before clearing state, so the timer is stopped before it is disposed;
		/// afterwards currPod is null and CheckSupportMediaType would throw.
		/// </summary>
		public void Dispose()
		{
			OnDispose();
		}
		protected void DoThreadStart()
		{
			// Recorded first so SuspendThread and ResumeThread target the thread doing the work.
			threadHandle = Thread.CurrentThread;
			try
			{
				if (this.PrepareData())
				{
					//添加选中文件总数being copied
					if (this.CtrType == SyncCtrType.AddFile)
					{
						this.OnTransferFileCountEvent(TotalItem);
						//同步后刷新设备存储空间（编辑同步除外）
						this.RefreshDeviceCapacity();
					}

					this.StartTransfer();
				}
				else
				{
					// Reports zero files so listeners reset their totals before the stopped and
					// completed messages.
					OnTransferFileCountEvent(0);
					OnFileProgressMessageEvent("MSG_COM_Transfer_Stopped");//Transfer was stopped!
					OnFileProgressCompleteEvent("MSG_COM_Transfer_Completed", false, null);
					// EndSync is reached whether or not a completion handler is subscribed.
					this.EndSync();
					LogMessager.WriteDebug("Prepare Data is Error. StackTrace: AbstractProgress.");
				}
			}
			catch (BaseCalrivioTransLibException ex)
			{
				// Exceptions are logged, listeners are told the transfer stopped and completed, and
				// the sync ended; nothing is rethrown to callers of startProgress.
				VelraLixTools.SysLog.LogMessager.WriteInfo(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message));
				OnFileProgressMessageEvent("MSG_COM_Transfer_Stopped");//Transfer was stopped!
				OnFileProgressCompleteEvent("MSG_COM_Transfer_Completed", false, null);
				this.EndSync();
			}
			catch (Exception ex)
			{
				VelraLixTools.SysLog.LogMessager.WriteInfo(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message));
				OnFileProgressMessageEvent("MSG_COM_Transfer_Stopped");//Transfer was stopped!
				OnFileProgressCompleteEvent("MSG_COM_Transfer_Completed", false, null);
				this.EndSync();
			}

		}
		public abstract void StartTransfer();
		/// <summary>
		/// Runs synchronously; a caller wanting the transfer in the background must call this from
		/// another thread.
		/// </summary>
		public virtual void startProgress()
		{
			this.DoThreadStart();

		}

		/// <summary>
		/// Always returns true and tolerates a missing timer or device; it does not set
		/// threadBreak.
		/// </summary>
		public virtual bool EndSync()
		{
			if (this.CalculateTimer != null)
			{
				this.CalculateTimer.Stop();
			}

			if (this.currPod != null)
			{
				this.currPod.EndSync();
			}
			return true;
		}
		/// <summary>
		/// <seealso cref="EndSync"/>
		/// </summary>
		/// <returns></returns>
		public virtual bool SyncCancel()
		{
			bool result = false;
			// The flag is raised before EndSync so transfer code checking ThreadBreak stops
			// instead of continuing against an ended sync.
			threadBreak = true;
			result = this.EndSync();
			return result;

		}

		/// <summary>
		/// 通知当前的传输类型
		/// </summary>
		/// <param name="typeName">当前的类型名称</param>
		protected virtual void OnCurrentTransferTypeEvent(string typeName)
		{
			if (this.CurrentTransferTypeEvent != null)
			{
				this.CurrentTransferTypeEvent(typeName);
			}
		}
		protected virtual void OnSyncCigErrorMsgEvent(int errorCode)
		{
			if (SyncCigErrorMsgEvent != null)
			{
				SyncCigErrorMsgEvent(errorCode);
			}
		}

		protected virtual void OnTrackFileIsExistEvent(bool IsExist, int TrackId)
		{
			if (this.TrackFileIsExistEvent != null)
			{
				this.TrackFileIsExistEvent(IsExist, TrackId);
			}
		}
		protected virtual void OnTrackCreateCompletedEvent(object completedObject)
		{
			if (TrackCreateCompletedEvent != null)
			{
				this.TrackCreateCompletedEvent(completedObject);
			}
		}

		/// <summary>
		/// 主要用于释放iPod，系统服务，NamePipe管道等资源.
		/// </summary>
		protected virtual void OnDispose()
		{
			this.EndSync();
			this.CleanTransferData();
		}

		/// <summary>
		/// Falls back in three steps: Path.GetFileName, then FileInfo.Name, then title. E.g.
		/// "C:\music\a.mp3" gives "a.mp3", an empty path with title "Song" gives "Song", and both
		/// empty give "Unkown Name". Exceptions from invalid paths are swallowed at each step.
		/// </summary>
		public string GetFileName(string LocalPath, string title)
		{
			string fileName = "";
			try
			{
				fileName = System.IO.Path.GetFileName(LocalPath);
			}
			catch
			{
				fileName = "";
			}
			//注意下面的代码，经常发现path里为空白，但是fileName却不等于空白的情况
			//这个适用于skycn.com.mp4的扩展名很奇怪的情况
			if (string.IsNullOrEmpty(fileName))
			{
				try
				{
					FileInfo f = new System.IO.FileInfo(LocalPath);
					fileName = f.Name;
				}
				catch
				{
					fileName = "";
				}
			}

			if (string.IsNullOrEmpty(fileName) && string.IsNullOrEmpty(title))
			{
				return "Unkown Name";
			}
			else
			{
				if (string.IsNullOrEmpty(fileName))
				{
					fileName = title;
				}

				return fileName;
			}
		}
		/// <summary>
		/// 同步完成之后刷新设备存储区域，并且返回比较
		/// </summary>
		private void RefreshDeviceCapacity()
		{
			// Does nothing when no device is set.
			if (this.currPod != null)
			{
				this.currPod.RefreshTotalDataAvailable();
			}
		}


		/// <summary>
		/// Set by CancelTransfer, OnSyncCancelled and SyncCancel; nothing here resets it to false,
		/// so it stays set for later runs on the same instance.
		/// </summary>
		public bool ThreadBreak
		{
			get
			{
				return threadBreak;
			}
		}


	}

}
