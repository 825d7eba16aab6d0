/*
 * Holds one message code plus two ints, two objects and a string as settable properties, with no
 * logic of its own; Str starts empty rather than null.
 */
namespace ZallaRia.bean
{
	public class TcpArgBean
	{
		private string str = string.Empty;
		private int msg;
		private object obj1;
		private object obj2;
		private int arg1;
		private int arg2;
		public int Msg
		{
			get
			{
				return this.msg;
			}
			set
			{
				this.msg = value;
			}
		}
		public object Obj1
		{
			get
			{
				return this.obj1;
			}
			set
			{
				this.obj1 = value;
			}
		}
		public object Obj2
		{
			get
			{
				return this.obj2;
			}
			set
			{
				this.obj2 = value;
			}
		}
		public string Str
		{
			get
			{
				return this.str;
			}
			set
			{
				this.str = value;
			}
		}
		public int Arg1
		{
			get
			{
				return this.arg1;
			}
			set
			{
				this.arg1 = value;
			}
		}
		public int Arg2
		{
			get
			{
				return this.arg2;
			}
			set
			{
				this.arg2 = value;
			}
		}
	}
}
