/*
 * Holds two date strings and a version string as plain text, with no parsing or checks;
 * [Serializable] lets .NET's runtime serializers write out the private fields.
 */
using System;
using System.Runtime.CompilerServices;
namespace ZallaRia.bean
{
	[Serializable()]
	public class TimeCertification
	{
		private string setupDate; 
        private string curDate;   
        private string version;
        public string SetupDate
		{
			get
			{
				return this.setupDate;
			}
			set
			{
				this.setupDate = value;
			}
		}
		public string CurDate
		{
			get
			{
				return this.curDate;
			}
			set
			{
				this.curDate = value;
			}
		}
		public string Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}
	}
}
