/*
 * Buffers time-stamped coordinates and action events for one player so that remote players can be
 * replayed smoothly. On the local side, UpdateFrameDelta advances the clock, RecordCoord samples
 * the position at intervals of at least 0.05, and RecordActionEvent queues events, all stamped
 * with aSyncTime. On the remote side, AddCoordRecord and AddActionEventRecord fill the same
 * buffers, and UpdateNetworkSyncTime smooths the clock offset. GetCoord and PopActionEvent then
 * play back 0.2 behind sync time, interpolating and removing consumed entries. InitSync must run
 * first, since it allocates both 100-entry buffers; records arriving when a buffer is full are
 * dropped.
 */
using UnityEngine;

public class JumpPlayerSync : IJumpPlayerSync
{
	public class CoordRecord
	{
		public float aFrameTime { get; internal set; }
		public CoordXY aCoord { get; internal set; }

		public override string ToString()
		{
			return string.Format("CoordRecord<{0}:{1}>", this.aFrameTime, this.aCoord.ToString());
		}

		public void Copy(JumpPlayerSync.CoordRecord pFrom)
		{
			this.aFrameTime = pFrom.aFrameTime;
			this.aCoord = pFrom.aCoord;
		}
	}

	public class ActionEventRecord
	{
		public float aFrameTime { get; internal set; }
		public JumpPlayerActionEvent aActionEvent { get; internal set; }
		public int aEventParam1 { get; internal set; }
		public int aEventParam2 { get; internal set; }

		public override string ToString()
		{
			return string.Format("ActionEventRecord<{0}:{1}>", this.aFrameTime, this.aActionEvent.ToString());
		}

		public void Copy(JumpPlayerSync.ActionEventRecord pFrom)
		{
			this.aFrameTime = pFrom.aFrameTime;
			this.aActionEvent = pFrom.aActionEvent;
			this.aEventParam1 = pFrom.aEventParam1;
			this.aEventParam2 = pFrom.aEventParam2;
		}
	}

	/// <summary>
	/// Minimum spacing between recorded coordinates; RecordCoord uses the same value as a literal.
	/// </summary>
	private const float cCoordSyncDelay = 0.05f;

	private const int cCoordRecordBufferSize = 100;

	private const int cActionEventRecordBufferSize = 100;

	/// <summary>
	/// Share of the gap to a new offset that each network time sample moves the offset.
	/// </summary>
	private const float cSyncTimeDeltaLefpFactor = 0.1f;

	/// <summary>
	/// Playback lags sync time by this much, so records are already buffered when they are needed.
	/// </summary>
	private const float cDeadReckoningDelta = 0.2f;
	
	public bool aIsNetworkUpdating { get; private set; }
	public float aSyncTime { get; private set; }
	public float aNetworkTime { get; private set; }
	public JumpPlayerSync.CoordRecord[] aCoordRecordBuffer { get; private set; }
	public int aCoordRecordCount { get; private set; }
	public JumpPlayerSync.ActionEventRecord[] aActionEventRecordBuffer { get; private set; }
	public int aActionEventRecordCount { get; private set; }

	private float mClientTime;
	/// <summary>
	/// Smoothed offset of network time over client time, added to client time for networked
	/// players.
	/// </summary>
	private float aSyncTimeDelta;
	private bool mIsSyncTimeStarted;
	private float aCoordRecordTimer;
	/// <summary>
	/// Last coordinate returned by GetCoord, starting at the spawn coordinate. It serves as the
	/// interpolation start when no earlier buffered record exists.
	/// </summary>
	private JumpPlayerSync.CoordRecord mLastCoordRecord;
	/// <summary>
	/// Together with mLastActionEventSyncTime, this limits how many events PopActionEvent releases
	/// per sync time value.
	/// </summary>
	private float mLastActionEventFrameTime;
	private float mLastActionEventSyncTime;

	/// <summary>
	/// Record objects are allocated once here and reused by every later add and shift.
	/// </summary>
	public void InitSync(CoordXY pCoord, bool pIsNetworkUpdating)
	{
		this.mClientTime = 0f;
		this.aSyncTime = 0f;
		this.mIsSyncTimeStarted = false;
		this.aCoordRecordTimer = 0f;
		this.mLastCoordRecord = new JumpPlayerSync.CoordRecord();
		this.mLastActionEventFrameTime = 0f;
		this.mLastActionEventSyncTime = 0f;
		this.aCoordRecordBuffer = new JumpPlayerSync.CoordRecord[100];
		for (int i = 0; i < 100; i++)
		{
			this.aCoordRecordBuffer[i] = new JumpPlayerSync.CoordRecord();
		}
		this.aCoordRecordCount = 0;
		this.aActionEventRecordBuffer = new JumpPlayerSync.ActionEventRecord[100];
		for (int i = 0; i < 100; i++)
		{
			this.aActionEventRecordBuffer[i] = new JumpPlayerSync.ActionEventRecord();
		}
		this.aActionEventRecordCount = 0;
		this.aIsNetworkUpdating = pIsNetworkUpdating;
		this.mLastCoordRecord.aCoord = pCoord;
		this.mLastCoordRecord.aFrameTime = this.aSyncTime;
	}

	/// <summary>
	/// Local players use raw client time. Networked players add the smoothed offset, which stays
	/// zero until the first network sample. The coordinate timer counts down in both cases.
	/// </summary>
	public void UpdateFrameDelta(float pDeltaTime)
	{
		float lDeltaTime = pDeltaTime;
		this.mClientTime += lDeltaTime;
		this.aCoordRecordTimer -= lDeltaTime;
		if (!this.aIsNetworkUpdating)
		{
			this.aSyncTime = this.mClientTime;
			return;
		}
		this.aSyncTime = this.mClientTime + this.aSyncTimeDelta;
	}

	/// <summary>
	/// The first sample sets the offset directly. Later samples move it 10% of the way, e.g. offset
	/// 2.0 with a new gap of 3.0 becomes 2.1.
	/// </summary>
	public void UpdateNetworkSyncTime(float pNetworkTime)
	{
		this.aNetworkTime = pNetworkTime;
		float lSyncTimeDelta = this.aNetworkTime - this.mClientTime;
		if (!this.mIsSyncTimeStarted)
		{
			this.mIsSyncTimeStarted = true;
			this.aSyncTimeDelta = lSyncTimeDelta;
		}
		else
		{
			this.aSyncTimeDelta = Mathf.Lerp(this.aSyncTimeDelta, lSyncTimeDelta, 0.1f);
		}
	}

	/// <summary>
	/// Logs an error but still records if called on a networked player. A sample is taken only once
	/// the timer has run out, and the timer is then reset, so samples are at least 0.05 apart.
	/// </summary>
	public void RecordCoord(CoordXY pCoord)
	{
		if (aIsNetworkUpdating)
		{
			Debug.LogError("RecordCoord() aIsNetworkUpdating=" + aIsNetworkUpdating);
		}
		if (this.aCoordRecordTimer > 0)
		{
			return;
		}
		if (aCoordRecordCount >= JumpPlayerSync.cCoordRecordBufferSize)
		{
			return;
		}
		this.aCoordRecordTimer = 0.05f;
		JumpPlayerSync.CoordRecord[] records = this.aCoordRecordBuffer;
		JumpPlayerSync.CoordRecord record = records[aCoordRecordCount++];
		record.aFrameTime = aSyncTime;
		record.aCoord = pCoord;
	}

	/// <summary>
	/// Playback time is sync time minus 0.2. If every record is later, the first record is the
	/// target and the last returned coordinate is the start. If every record is earlier, the last
	/// two are used and the buffer empties. Otherwise the first record at or after playback time is
	/// the target and the records before it are removed. For example, at playback 1.0 with records
	/// at 0.9, 0.95 and 1.05, the code interpolates halfway from 0.95 to 1.05 and removes two
	/// records.
	/// </summary>
	public CoordXY GetCoord()
	{
		if (!aIsNetworkUpdating)
		{
			Debug.LogError("GetCoord() aIsNetworkUpdating=" + aIsNetworkUpdating);
		}
		if (this.aCoordRecordCount <= 0)
		{
			return this.mLastCoordRecord.aCoord;
		}
		float lPlaybackTime = this.aSyncTime - JumpPlayerSync.cDeadReckoningDelta;
		JumpPlayerSync.CoordRecord lNextRecord = this.mLastCoordRecord;
		JumpPlayerSync.CoordRecord lPrevRecord = lNextRecord;
		int lRemoveCount = -1;
		if (this.aCoordRecordBuffer[0].aFrameTime >= lPlaybackTime)
		{
			lNextRecord = this.aCoordRecordBuffer[0];
		}
		else if (this.aCoordRecordBuffer[this.aCoordRecordCount - 1].aFrameTime <= lPlaybackTime)
		{
			if (this.aCoordRecordCount >= 2)
			{
				lPrevRecord = this.aCoordRecordBuffer[this.aCoordRecordCount - 2];
			}
			lNextRecord = this.aCoordRecordBuffer[this.aCoordRecordCount - 1];
			lRemoveCount = this.aCoordRecordCount;
		}
		else
		{
			for (int i = 0; i < this.aCoordRecordCount; i++)
			{
				lPrevRecord = lNextRecord;
				lNextRecord = this.aCoordRecordBuffer[i];
				if (this.aCoordRecordBuffer[i].aFrameTime >= lPlaybackTime)
				{
					lRemoveCount = i;
					break;
				}
			}
		}
		// Equal times copy the target directly, which also avoids dividing by zero.
		if (lPrevRecord.aFrameTime == lNextRecord.aFrameTime)
		{
			this.mLastCoordRecord.aFrameTime = lNextRecord.aFrameTime;
			this.mLastCoordRecord.aCoord = lNextRecord.aCoord;
		}
		else
		{
			if (lPlaybackTime <= lPrevRecord.aFrameTime)
			{
				lPlaybackTime = lPrevRecord.aFrameTime;
				this.mLastCoordRecord.aCoord = lPrevRecord.aCoord;
			}
			else
			{
				if (lPlaybackTime >= lNextRecord.aFrameTime)
				{
					lPlaybackTime = lNextRecord.aFrameTime;
					this.mLastCoordRecord.aCoord = lNextRecord.aCoord;
				}
				else
				{
					float lLerpFactor = (lPlaybackTime - lPrevRecord.aFrameTime) / (lNextRecord.aFrameTime - lPrevRecord.aFrameTime);
					float x = Mathf.Lerp((float)lPrevRecord.aCoord.x, (float)lNextRecord.aCoord.x, lLerpFactor);
					float y = Mathf.Lerp((float)lPrevRecord.aCoord.y, (float)lNextRecord.aCoord.y, lLerpFactor);
					this.mLastCoordRecord.aCoord = new CoordXY(Mathf.RoundToInt(x), Mathf.RoundToInt(y));
				}
			}
			this.mLastCoordRecord.aFrameTime = lPlaybackTime;
		}
		// Removal shifts values down with Copy, keeping the preallocated objects. A count of -1 or
		// 0 keeps every record.
		if (lRemoveCount >= this.aCoordRecordCount)
		{
			this.aCoordRecordCount = 0;
		}
		else if (lRemoveCount > 0)
		{
			for (int i = lRemoveCount; i < this.aCoordRecordCount; i++)
			{
				this.aCoordRecordBuffer[i - lRemoveCount].Copy(this.aCoordRecordBuffer[i]);
			}
			this.aCoordRecordCount -= lRemoveCount;
		}
		return this.mLastCoordRecord.aCoord;
	}

	/// <summary>
	/// Stamps the event with the current sync time; the event is dropped if the buffer is full.
	/// </summary>
	public void RecordActionEvent(JumpPlayerActionEvent pActionEvent, int pEventParam1, int pEventParam2)
	{
		if (this.aActionEventRecordCount >= JumpPlayerSync.cActionEventRecordBufferSize)
		{
			return;
		}
		JumpPlayerSync.ActionEventRecord[] records = this.aActionEventRecordBuffer;
		JumpPlayerSync.ActionEventRecord record = records[this.aActionEventRecordCount++];
		record.aFrameTime = this.aSyncTime;
		record.aActionEvent = pActionEvent;
		record.aEventParam1 = pEventParam1;
		record.aEventParam2 = pEventParam2;
	}

	/// <summary>
	/// Returns None while the queue is empty or its head is newer than playback time. Param outputs
	/// default to 0.
	/// </summary>
	public JumpPlayerActionEvent PopActionEvent(out int oEventParam1, out int oEventParam2)
	{
		oEventParam1 = 0;
		oEventParam2 = 0;
		if (this.aActionEventRecordCount <= 0)
		{
			return JumpPlayerActionEvent.None;
		}
		float lPlaybackTime = this.aSyncTime - JumpPlayerSync.cDeadReckoningDelta;
		JumpPlayerSync.ActionEventRecord actionEventRecord = this.aActionEventRecordBuffer[0];
		if (actionEventRecord.aFrameTime > lPlaybackTime)
		{
			return JumpPlayerActionEvent.None;
		}
		// Releases at most one event per sync time value, unless the event shares its frame time
		// with the previously popped one. Events recorded in the same frame can therefore all pop
		// in one tick.
		if (this.mLastActionEventFrameTime != actionEventRecord.aFrameTime && this.mLastActionEventSyncTime == this.aSyncTime)
		{
			return JumpPlayerActionEvent.None;
		}
		this.mLastActionEventFrameTime = actionEventRecord.aFrameTime;
		this.mLastActionEventSyncTime = this.aSyncTime;
		JumpPlayerActionEvent result = actionEventRecord.aActionEvent;
		oEventParam1 = actionEventRecord.aEventParam1;
		oEventParam2 = actionEventRecord.aEventParam2;
		for (int i = 1; i < this.aActionEventRecordCount; i++)
		{
			this.aActionEventRecordBuffer[i - 1].Copy(this.aActionEventRecordBuffer[i]);
		}
		this.aActionEventRecordCount--;
		return result;
	}

	/// <summary>
	/// Resets only the count; the record objects are kept for reuse.
	/// </summary>
	public void ResetCoordRecordBuffer()
	{
		this.aCoordRecordCount = 0;
	}

	/// <summary>
	/// GetCoord assumes records are in ascending frame time order, so callers must add them oldest
	/// first.
	/// </summary>
	public void AddCoordRecord(float pFrameTime, CoordXY pCoord)
	{
		if (this.aCoordRecordCount >= JumpPlayerSync.cCoordRecordBufferSize)
		{
			return;
		}
		JumpPlayerSync.CoordRecord[] records = this.aCoordRecordBuffer;
		JumpPlayerSync.CoordRecord record = records[this.aCoordRecordCount++];
		record.aFrameTime = pFrameTime;
		record.aCoord = pCoord;
	}

	public void ResetActionEventRecordBuffer()
	{
		this.aActionEventRecordCount = 0;
	}

	public void AddActionEventRecord(float pFrameTime, JumpPlayerActionEvent pActionEvent, int pEventParam1, int pEventParam2)
	{
		if (this.aActionEventRecordCount >= JumpPlayerSync.cActionEventRecordBufferSize)
		{
			return;
		}
		JumpPlayerSync.ActionEventRecord[] records = this.aActionEventRecordBuffer;
		JumpPlayerSync.ActionEventRecord record = records[this.aActionEventRecordCount++];
		record.aFrameTime = pFrameTime;
		record.aActionEvent = pActionEvent;
		record.aEventParam1 = pEventParam1;
		record.aEventParam2 = pEventParam2;
	}
}
