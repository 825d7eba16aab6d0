/*
 * Describes one transfer through get/set pairs: its direction, endpoints, uid, socket, the files
 * it carries and an integer state. The file list can be built one entry at a time by addFibList or
 * replaced outright by setFibList. setFibList keeps the caller's list object, so later changes the
 * caller makes to that list show here too.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
namespace ZallaRia.bean
{
	public class TransferInfoBean
	{
		private string direction;
		private string from;
		private string to;
		private string uid;
		private Socket socket;
		private List<FileInfoBean> fibList;
		private int state;
		private int totalCnt;
		public string getDirection()
		{
			return this.direction;
		}
		public void setDirection(string direction)
		{
			this.direction = direction;
		}
		public string getFrom()
		{
			return this.from;
		}
		public void setFrom(string from)
		{
			this.from = from;
		}
		public string getTo()
		{
			return this.to;
		}
		public void setTo(string to)
		{
			this.to = to;
		}
		public string getUid()
		{
			return this.uid;
		}
		public void setUid(string uid)
		{
			this.uid = uid;
		}
		public Socket getSocket()
		{
			return this.socket;
		}
		public void setSocket(Socket socket)
		{
			this.socket = socket;
		}
		public List<FileInfoBean> getFibList()
		{
			return this.fibList;
		}
		public void setFibList(List<FileInfoBean> fibList)
		{
			this.fibList = fibList;
		}
		public void addFibList(FileInfoBean fib)
		{
			// The first add creates the list, so getFibList returns null until addFibList or
			// setFibList has been called.
			if (this.fibList == null)
			{
				this.fibList = new List<FileInfoBean>();
			}
			this.fibList.Add(fib);
		}
		public int getState()
		{
			return this.state;
		}
		public void setState(int state)
		{
			this.state = state;
		}
		public int getTotalCnt()
		{
			// Computed from the file list on each call: 0 when no list is set or it is empty,
			// otherwise its Count.
			if (this.fibList != null && this.fibList.Count > 0)
			{
				return this.fibList.Count;
			}
			return 0;
		}
	}
}
