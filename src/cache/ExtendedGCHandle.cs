/*
 * Wraps a weak GCHandle so a target can be reached without being kept alive. Each attach is paired
 * with GCUtils.KeepAlive and each detach with GCUtils.Expire. Target goes through those calls,
 * while TargetAllowingExpiration reads and writes the handle directly.
 */
using System;
using System.Runtime.InteropServices;
namespace ZallaRia.cache
{
	internal struct ExtendedGCHandle
	{
		private GCHandle fHandle;
		public ExtendedGCHandle(object target)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}
			GCUtils.KeepAlive(target);
			try
			{
			}
			finally
			{
				// The allocation sits in a finally block, which a thread abort cannot break into,
				// so fHandle is either fully assigned or never allocated.
				this.fHandle = GCHandle.Alloc(target, GCHandleType.Weak);
			}
		}
		public void Free()
		{
			// On a default struct, or one already freed, IsAllocated is false and Free does
			// nothing.
			if (this.fHandle.IsAllocated)
			{
				GCUtils.Expire(this.fHandle.Target);
				this.fHandle.Free();
			}
		}
		public bool IsAlive
		{
			get
			{
				return this.fHandle.Target != null;
			}
		}
		public object Target
		{
			get
			{
				object target = this.fHandle.Target;
				GCUtils.KeepAlive(target);
				return target;
			}
			set
			{
				GCUtils.Expire(this.fHandle.Target);
				GCUtils.KeepAlive(value);
				this.fHandle.Target = value;
			}
		}
		public object TargetAllowingExpiration
		{
			get
			{
				return this.fHandle.Target;
			}
			set
			{
				this.fHandle.Target = value;
			}
		}
	}
}
