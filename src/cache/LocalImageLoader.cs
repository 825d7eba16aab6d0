/*
 * Batches local image paths for the UI on one background worker. DisplayImage queues a path that
 * LocalMemoryCache does not yet hold, and putImage marks a path as cached without queueing it. The
 * worker waits up to one second, then drains the whole queue under its lock and marks each
 * non-null path as cached. It hands the paths to mCallback as an array, with message 202, the head
 * entry's index and the current category index. interruptThread interrupts and drops the worker,
 * then clears the queue and the shared cache; the public bContinue and bFinish flags control the
 * loop.
 */
using Manina.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Threading;
using ZallaRia.bean;
using ZallaRia.net;
namespace ZallaRia.cache
{
	public class LocalImageLoader
	{
		private class PhotosQueue
		{
			public List<LocalImageLoader.PhotoToLoad> photosToLoad = new List<LocalImageLoader.PhotoToLoad>();
			/// <summary>
			/// Drops the first entry with the same path, so a repeated request replaces the older
			/// one; any exception during the scan is only logged.
			/// </summary>
			public void Clean(string filepath)
			{
				try
				{
					for (int i = 0; i < this.photosToLoad.Count; i++)
					{
						LocalImageLoader.PhotoToLoad photoToLoad = this.photosToLoad[i];
						if (photoToLoad.filepath.Equals(filepath))
						{
							this.photosToLoad.Remove(photoToLoad);
							break;
						}
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("====================> PhotosQueue.Clean() :" + ex.ToString());
				}
			}
			public void Clean()
			{
				this.photosToLoad.Clear();
			}
		}
		private class PhotoToLoad
		{
			public int index;
			public string filepath;
			public PhotoToLoad(string filepath, int index)
			{
				this.filepath = filepath;
				this.index = index;
			}
		}
		internal class PhotosLoader
		{
			private LocalImageLoader loader;
			public PhotosLoader(LocalImageLoader loader)
			{
				this.loader = loader;
			}
			public void run()
			{
				try
				{
					// A failed batch clears bContinue, which ends this loop; the last line of run
					// sets it back to true so that a replacement worker can loop again.
					while (this.loader.bContinue)
					{
						bool lockTaken = false;
						// With an empty queue, the worker waits one second on the queue lock. The
						// wait lets the lock go, so queued adds that take it are not held up.
						if (this.loader.photosQueue.photosToLoad.Count == 0)
						{
							try
							{
								Monitor.Enter(this.loader.photosQueue.photosToLoad, ref lockTaken);
								Monitor.Wait(this.loader.photosQueue.photosToLoad, 1000);
							}
							finally
							{
								if (lockTaken)
								{
									Monitor.Exit(this.loader.photosQueue.photosToLoad);
								}
							}
						}
						if (this.loader.photosQueue.photosToLoad.Count != 0)
						{
							List<string> list = new List<string>();
							LocalImageLoader.PhotoToLoad photoToLoad2;
							try
							{
								lockTaken = false;
								try
								{
									Monitor.Enter(this.loader.photosQueue.photosToLoad, ref lockTaken);
									// interruptThread or an earlier worker may have emptied the queue
									// since the count was read without the lock.
									if (this.loader.photosQueue.photosToLoad.Count == 0)
									{
										// Leaving through continue still runs the enclosing
										// finally, so the lock is released.
										continue;
									}
									LocalImageLoader.PhotoToLoad photoToLoad = this.loader.photosQueue.photosToLoad[0];
									// Only the head entry's index is kept, and it is sent as the
									// index of the whole batch.
									photoToLoad2 = new LocalImageLoader.PhotoToLoad(photoToLoad.filepath, photoToLoad.index);
									Console.WriteLine(string.Concat(new object[]
									{
										"count = ",
										this.loader.photosQueue.photosToLoad.Count,
										", list.size = ",
										list.Count
									}));
									// Example: a queue of [a, null, b] yields the list [a, b].
									// Each path is cached with itself as the value, and the queue
									// is then emptied, the null entry included.
									for (int i = 0; i < this.loader.photosQueue.photosToLoad.Count; i++)
									{
										if (this.loader.photosQueue.photosToLoad[i].filepath != null)
										{
											list.Add(this.loader.photosQueue.photosToLoad[i].filepath);
											this.loader.memoryCache.put(list[list.Count - 1], list[list.Count - 1]);
										}
									}
									this.loader.photosQueue.photosToLoad.Clear();
								}
								finally
								{
									if (lockTaken)
									{
										Monitor.Exit(this.loader.photosQueue.photosToLoad);
									}
								}
								// The callback runs on this worker thread, outside the lock, so
								// queuePhoto can add entries while it runs. If no callback was
								// registered, this call throws and the catch below ends the loop.
								this.loader.mCallback.Invoke(202, list.ToArray(), photoToLoad2.index, this.loader.mCategoryIndex);
							}
							catch (ThreadInterruptedException ex)
							{
								this.loader.bContinue = false;
								Console.WriteLine(" ThreadInterruptedException = " + ex.ToString());
							}
							catch (Exception ex2)
							{
								this.loader.bContinue = false;
								Console.WriteLine("LocalImageLoader Exception : " + ex2.ToString());
							}
						}
						// bFinish is never set inside this class; a caller that sets it makes the
						// worker exit after its current round.
						if (this.loader.bFinish)
						{
							break;
						}
					}
				}
				catch (ThreadInterruptedException ex3)
				{
					Console.WriteLine("[PhotosLoader.run()] ThreadInterruptedException = " + ex3.ToString());
				}
				catch (Exception ex4)
				{
					Console.WriteLine("[PhotosLoader.run()] local image loader : exception = " + ex4.ToString());
				}
				// Reset so that a worker started later by queuePhoto does not inherit the false
				// left behind by a failed batch.
				this.loader.bContinue = true;
			}
		}
		private class LoaderBean
		{
			public int msg;
			public int categoryIndex;
			public int index;
			public string[] list;
			public LoaderBean(int msg, int categoryIndex, int index, string[] list, int count)
			{
				this.msg = msg;
				this.categoryIndex = categoryIndex;
				this.index = index;
				this.list = new string[count];
				this.list = list;
			}
		}
		public static ThreadUIDelegate uideligate;
		private LocalImageLoader.PhotosQueue photosQueue = new LocalImageLoader.PhotosQueue();
		public Thread photoLoaderThread;
		private LocalMemoryCache memoryCache = new LocalMemoryCache();
		public bool bContinue = true;
		private ImageListView mImageListView;
		private Header mMyHeader;
		private Header header;
		public bool bFinish;
		/// <summary>
		/// Overwritten by putImage and DisplayImage, so each batch reports the category set most
		/// recently.
		/// </summary>
		private int mCategoryIndex = 1;
		public LocalImageLoaderCallback mCallback;
		public LocalImageLoader(ImageListView imageListView, Header myHeader)
		{
			this.mMyHeader = myHeader;
			this.mImageListView = imageListView;
		}
		public void registerCallback(LocalImageLoaderCallback callback)
		{
			this.mCallback = callback;
		}
		/// <summary>
		/// Marks the path as cached so that a later DisplayImage for it is not queued.
		/// </summary>
		public void putImage(string filepath, int index, Header header, int categoryIndex)
		{
			this.mCategoryIndex = categoryIndex;
			this.memoryCache.put(filepath, filepath);
		}
		public void DisplayImage(string filepath, int index, Header header, int categoryIndex)
		{
			this.mCategoryIndex = categoryIndex;
			this.header = header;
			if (this.memoryCache.get(filepath) == null)
			{
				this.queuePhoto(filepath, index);
			}
		}
		public void clearCache()
		{
			this.memoryCache.clear();
		}
		private void queuePhoto(string filepath, int index)
		{
			LocalImageLoader.PhotoToLoad photoToLoad = new LocalImageLoader.PhotoToLoad(filepath, index);
			try
			{
				lock (this.photosQueue.photosToLoad)
				{
					this.photosQueue.Clean(filepath);
					if (!this.photosQueue.photosToLoad.Contains(photoToLoad))
					{
						this.photosQueue.photosToLoad.Add(photoToLoad);
					}
				}
				if (this.photoLoaderThread == null)
				{
					this.photoLoaderThread = new Thread(new ThreadStart(new LocalImageLoader.PhotosLoader(this).run));
					this.photoLoaderThread.Start();
				}
				else
				{
					ThreadState threadState = this.photoLoaderThread.ThreadState;
					ThreadState threadState2 = ThreadState.Stopped;
					// A worker that has ended, as after an error, is replaced by a new one.
					if ((threadState & threadState2) != 0)
					{
						this.photoLoaderThread = new Thread(new ThreadStart(new LocalImageLoader.PhotosLoader(this).run));
						this.photoLoaderThread.Start();
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("=============> queuePhoto2 : " + ex.ToString());
			}
		}
		/// <summary>
		/// Interrupt raises ThreadInterruptedException in the worker the next time it blocks, for
		/// example in Monitor.Wait; run catches it, and the thread ends.
		/// </summary>
		public void interruptThread(int categoryIndex)
		{
			if (this.photoLoaderThread != null)
			{
				try
				{
					bool lockTaken = false;
					// The reference is copied so the same object is unlocked, even though the
					// field is set to null inside the lock.
					Thread thread = this.photoLoaderThread;
					try
					{
						Monitor.Enter(thread, ref lockTaken);
						this.photoLoaderThread.Interrupt();
						// With the field cleared, the next queuePhoto starts a fresh worker
						// instead of checking the interrupted one.
						this.photoLoaderThread = null;
					}
					finally
					{
						if (lockTaken)
						{
							Monitor.Exit(thread);
						}
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("====================> stopThread() :" + ex.ToString());
				}
			}
			if (this.photosQueue.photosToLoad.Count > 0)
			{
				// Cleared under the queue lock so it cannot interleave with a worker draining the
				// queue.
				lock (this.photosQueue.photosToLoad)
				{
					this.photosQueue.photosToLoad.Clear();
				}
			}
			// The cache is static, so this empties it for every LocalImageLoader.
			if (this.memoryCache.exist())
			{
				this.memoryCache.clear();
			}
		}
		private void callback(object obj)
		{
			LocalImageLoader.LoaderBean loaderBean = (LocalImageLoader.LoaderBean)obj;
			try
			{
				this.mCallback.Invoke(loaderBean.msg, loaderBean.list, loaderBean.index, loaderBean.categoryIndex);
			}
			catch (Exception ex)
			{
				Console.WriteLine("[LocalImageLoader.callback()]==============> " + ex.ToString());
			}
		}
	}
}
