/*
 * Keeps a list of send records, each with its target, file position, progress and a
 * Run/Cancel/Complete state, with each record found by its uid. add either appends a new record in
 * Run or resets the existing record with that uid. update, Complete and Cancel change the matching
 * record, and isBusy and RemoveEnd tidy up afterwards. If add is called again while a record is
 * still in Run, it sets IS_BUSY, and the next isBusy call then keeps that record running instead
 * of cancelling it. Lookups scan the list in order, and the class takes no locks.
 */
using System.Collections.Generic;
namespace ZallaRia.bean
{
	internal class SendingData
	{
		public enum ResultStates
		{
			Run,
			Cancel,
			Complete
		}
		public class Data
		{
			public string ip;
			public string uid;
			public string device;
			public string filename;
			public int sfIndex;
			public int sftotal;
			public int pgVal;
			public int pgMax = 100;
			public SendingData.ResultStates state;
			/// <summary>
			/// add sets this when it is called for a uid already in Run; isBusy clears it.
			/// </summary>
			public bool IS_BUSY;
			public Data()
            {
            }
        }
		private List<SendingData.Data> data;
		public SendingData()
		{
			this.data = new List<SendingData.Data>();
		}
		public SendingData.Data get(int i)
		{
			return this.data[i];
		}
		public int getCount()
		{
			return this.data.Count;
		}
		/// <summary>
		/// Counts only records in Run; Cancel and Complete records are skipped.
		/// </summary>
		public int getRuningCount()
		{
			int num = 0;
			for (int i = 0; i < this.getCount(); i++)
			{
				if (this.data[i].state == SendingData.ResultStates.Run)
				{
					num++;
				}
			}
			return num;
		}
		public void add(string ip, string uid, string device, string filename, int sfindex, int total)
		{
			// Index returns -1 for an unknown uid, so the first add for a uid appends and later
			// adds overwrite that record in place.
			int num = this.Index(uid);
			if (num < 0)
			{
				SendingData.Data data = new SendingData.Data();
				data.ip = ip;
				data.uid = uid;
				data.device = device;
				data.filename = filename;
				data.sfIndex = sfindex;
				data.sftotal = total;
				data.pgMax = 100;
				data.pgVal = 0;
				data.state = SendingData.ResultStates.Run;
				this.data.Add(data);
				return;
			}
			this.data[num].ip = ip;
			this.data[num].uid = uid;
			this.data[num].device = device;
			this.data[num].filename = filename;
			this.data[num].sfIndex = sfindex;
			this.data[num].sftotal = total;
			this.data[num].pgVal = 0;
			// This is checked before the state is reset below, so it captures whether the earlier
			// send was still running.
			if (this.data[num].state == SendingData.ResultStates.Run)
			{
				this.data[num].IS_BUSY = true;
			}
			this.data[num].state = SendingData.ResultStates.Run;
		}
		public void update(string uid, int val, int max)
		{
			// Progress for an unknown uid is ignored; pgMax stays at 100 until the first update.
			int num = this.Index(uid);
			if (num >= 0)
			{
				this.data[num].pgVal = val;
				this.data[num].pgMax = max;
			}
		}
		public void Complete(string uid)
		{
			int num = this.Index(uid);
			// Only a record in Run moves to Complete; a cancelled or completed record is left as
			// it is.
			if (num >= 0 && this.data[num].state == SendingData.ResultStates.Run)
			{
				this.data[num].state = SendingData.ResultStates.Complete;
			}
		}
		public void Cancel(string uid)
		{
			int num = this.Index(uid);
			if (num >= 0 && this.data[num].state == SendingData.ResultStates.Run)
			{
				this.data[num].state = SendingData.ResultStates.Cancel;
			}
		}
		public void isBusy(string uid)
		{
			int num = this.Index(uid);
			if (num >= 0)
			{
				// Example: add followed by isBusy cancels the record. add, add, isBusy leaves it
				// in Run, because the second add set IS_BUSY. The flag is cleared in both cases.
				if (!this.data[num].IS_BUSY && this.data[num].state == SendingData.ResultStates.Run)
				{
					this.data[num].state = SendingData.ResultStates.Cancel;
				}
				this.data[num].IS_BUSY = false;
			}
		}
		/// <summary>
		/// Drops every record that is not in Run, leaving only sends still in progress.
		/// </summary>
		public void RemoveEnd()
		{
			for (int i = 0; i < this.getCount(); i++)
			{
				if (this.data[i].state != SendingData.ResultStates.Run)
				{
					this.data.Remove(this.data[i]);
					// Step back after a removal so the record that slid into slot i is checked
					// too.
					i--;
				}
			}
		}
		private int Index(string uid)
		{
			for (int i = 0; i < this.getCount(); i++)
			{
				if (uid.Equals(this.data[i].uid))
				{
					return i;
				}
			}
			return -1;
		}
	}
}
