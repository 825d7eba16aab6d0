/*
 * Fetches remote thumbnails on one background thread. DisplayImage queues a bean only if
 * MemoryCache has no entry for it, and queuePhoto starts the worker on first use. The worker takes
 * the head of the queue under the queue's lock and fetches it with ContentThumbClient using both
 * headers. It then stores the path in MemoryCache and reports message 201 through the static
 * uideligate, with the item's index and the current category index. stopThread aborts and joins
 * the worker, then empties the queue and the cache; the queue list itself is the lock object.
 */
using Manina.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Threading;
using ZallaRia.bean;
using ZallaRia.net;
namespace ZallaRia.cache
{
	public class ImageLoader
	{
		private class PhotosQueue
		{
			public List<ImageLoader.PhotoToLoad> photosToLoad = new List<ImageLoader.PhotoToLoad>();
			/// <summary>
			/// Removes the first queued entry with the same filename. Re-requesting an image
			/// therefore moves it to the back of the queue instead of adding a second copy.
			/// queuePhoto calls this while holding the queue lock.
			/// </summary>
			public void Clean(ContentBean bean)
			{
				for (int i = 0; i < this.photosToLoad.Count; i++)
				{
					ImageLoader.PhotoToLoad photoToLoad = this.photosToLoad[i];
					if (photoToLoad != null)
					{
						if (photoToLoad.bean.getFilename().Equals(bean.getFilename()))
						{
							try
							{
								this.photosToLoad.Remove(photoToLoad);
								break;
							}
							catch (Exception ex)
							{
								Console.WriteLine("PhotoQueue : remove exception : " + ex.ToString());
								break;
							}
						}
					}
				}
			}
		}
		private class PhotoToLoad
		{
			public ContentBean bean;
			public int index;
			public PhotoToLoad(ContentBean bean, int index)
			{
				this.bean = bean;
				this.index = index;
			}
		}
		internal class PhotosLoader
		{
			private ImageLoader loader;
			public PhotosLoader(ImageLoader loader)
			{
				this.loader = loader;
			}
			public void run()
			{
				try
				{
					while (true)
					{
						bool lockTaken = false;
						if (this.loader.photosQueue.photosToLoad.Count == 0)
						{
							try
							{
								Monitor.Enter(this.loader.photosQueue.photosToLoad, ref lockTaken);
								Thread.Sleep(1000);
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
							ImageLoader.PhotoToLoad photoToLoad = null;
							ImageLoader.PhotoToLoad photoToLoad2;
							try
							{
								lockTaken = false;
								try
								{
									Monitor.Enter(this.loader.photosQueue.photosToLoad, ref lockTaken);
									photoToLoad = this.loader.photosQueue.photosToLoad[0];
									// The head is copied so it can be removed and the lock
									// released before the slow fetch below runs.
									photoToLoad2 = new ImageLoader.PhotoToLoad(photoToLoad.bean, photoToLoad.index);
									this.loader.photosQueue.photosToLoad.Remove(photoToLoad);
								}
								finally
								{
									if (lockTaken)
									{
										Monitor.Exit(this.loader.photosQueue.photosToLoad);
									}
								}
								Console.WriteLine(string.Concat(new object[]
								{
									"filename = ",
									photoToLoad2.bean.getFilename(),
									", index = ",
									photoToLoad2.index
								}));
								// A failure here or in the callback is caught and ignored, so that
								// item is dropped and the loop moves on to the next one.
								ContentThumbClient contentThumbClient = new ContentThumbClient(this.loader.mMyHeader, this.loader.header, photoToLoad2.bean);
								ThumbBean thumbBean = contentThumbClient.run();
								this.loader.memoryCache.put(photoToLoad2.bean, thumbBean.ThumbPath);
								ImageLoader.uideligate.Invoke(201, thumbBean, photoToLoad2.index, this.loader.mCategoryIndex);
							}
							catch (Exception)
							{
							}
						}
						// The loop continues while the worker reports Running; an abort from
						// stopThread instead ends it through the outer catch.
						if (this.loader.photoLoaderThread.ThreadState != ThreadState.Running)
						{
							break;
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}
		public static ThreadUIDelegate uideligate;
		private ImageLoader.PhotosQueue photosQueue = new ImageLoader.PhotosQueue();
		public Thread photoLoaderThread;
		private MemoryCache memoryCache = new MemoryCache();
		private ImageListView mImageListView;
		private Header mMyHeader;
		/// <summary>
		/// Set by each DisplayImage call and read by the worker when it builds each client, so it
		/// reflects the most recent call.
		/// </summary>
		private Header header;
		/// <summary>
		/// DisplayImage overwrites this, so a result carries the category set last, not the one
		/// current when the item was queued.
		/// </summary>
		private int mCategoryIndex = 1;
		public ImageLoader(ImageListView imageListView, Header myHeader)
		{
			this.mMyHeader = myHeader;
			this.mImageListView = imageListView;
		}
		public void DisplayImage(ContentBean bean, int index, Header header, int categoryIndex)
		{
			this.mCategoryIndex = categoryIndex;
			this.header = header;
			// Only beans with no cached path are queued; the worker adds the path once it has
			// fetched it, so a bean is fetched once until the cache is cleared.
			if (this.memoryCache.get(bean) == null)
			{
				this.queuePhoto(bean, index);
			}
		}
		public void clearCache()
		{
			this.memoryCache.clear();
		}
		private void queuePhoto(ContentBean bean, int index)
		{
			ImageLoader.PhotoToLoad photoToLoad = new ImageLoader.PhotoToLoad(bean, index);
			try
			{
				bool lockTaken = false;
				Monitor.Enter(this.photosQueue.photosToLoad, ref lockTaken);
				try
				{
					this.photosQueue.Clean(bean);
					this.photosQueue.photosToLoad.Add(photoToLoad);
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(this.photosQueue.photosToLoad);
					}
				}
				// The worker is created on the first queued photo, and stopThread sets this back
				// to null, so the first DisplayImage after a stop starts a new thread.
				if (this.photoLoaderThread == null)
				{
					this.photoLoaderThread = new Thread(new ThreadStart(new ImageLoader.PhotosLoader(this).run));
					this.photoLoaderThread.Start();
				}
				else if (this.photoLoaderThread.ThreadState != ThreadState.Running)
				{
					this.photoLoaderThread.Start();
				}
			}
			catch (Exception)
			{
			}
		}
		public void stopThread(int categoryIndex)
		{
			if (this.photoLoaderThread != null)
			{
				try
				{
					// Abort raises ThreadAbortException in the worker, and Join waits for it to
					// finish before the field is cleared.
					this.photoLoaderThread.Abort();
					this.photoLoaderThread.Join();
					this.photoLoaderThread = null;
				}
				catch (Exception ex)
				{
					Console.WriteLine("====================> stopThread() :" + ex.ToString());
				}
			}
			// Pending requests and cached paths are dropped as well, so images requested after a
			// stop are fetched again.
			if (this.photosQueue.photosToLoad.Count > 0)
			{
				this.photosQueue.photosToLoad.Clear();
			}
			if (this.memoryCache.exist())
			{
				this.memoryCache.clear();
			}
		}
	}
}
