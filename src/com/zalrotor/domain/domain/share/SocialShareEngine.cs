/*
 * Captures a screen rectangle to a PNG in persistent data, then shares it with text and an invite
 * link through the platform. CacheImage starts a coroutine that writes the file. A
 * FileSystemWatcher filtered to that file name reports completion on its own thread, and the
 * handler records the path under a lock and passes the callback to the main thread. Share looks up
 * the recorded path and text, and Clear resets all state after each attempt, so only one capture
 * is tracked at a time.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using com.zalrotor.airong.error;
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.platforms;
using com.zalrotor.domain.ui.d2;
using com.zalrotor.domain.domain.zap.xfriends;

namespace com.zalrotor.domain.domain.share
{
	public class SocialShareEngine : ZalrotorComponent
	{
		private const bool LOG = true;

		private string appName;
		private FileSystemWatcher watcher;
		private UnityAction<bool> imageCallback;
		private string currentItemToCache;

		private Texture2D screenShotTexture;
		private BinaryWriter screenShotWriter;
		private FileStream screenShotFile;

		private readonly Dictionary<string, ShareProps> pool = new Dictionary<string, ShareProps>();

		private class ShareProps
		{
			public string imgPath;
			public string text;
		}

		protected void Awake()
		{
			// The watcher is set up once in Awake; only its Filter changes per capture.
			watcher = new FileSystemWatcher
			{
				Path = Application.persistentDataPath,
				NotifyFilter = NotifyFilters.LastAccess | NotifyFilters.LastWrite
			};
			watcher.Created += cacheCompleted;
			watcher.Changed += cacheCompleted;
			watcher.Error += cacheError;

			watcher.EnableRaisingEvents = true;
		}

		public void Initiate(string appName)
		{
			this.appName = appName;
			DontDestroyOnLoad(gameObject);
		}

		public void CacheAndShare(Rect rect, string name, string text, UnityAction<bool> callback = null)
		{
			CacheImage(rect, name, text,
				success =>
				{
					if(success)
					{
						Share(name, callback);
					}
					else
					{
						callback?.Invoke(false);
					}
				});
		}

		private void CacheImage(Rect rect, string name, string text, UnityAction<bool> imageCallback = null)
		{
			// Clear runs before imageCallback is set, because Clear nulls the callback.
			Clear();

			Utils.log($"cache image:{name}");

			lock(pool)
			{
				currentItemToCache = name;
				if(!pool.ContainsKey(currentItemToCache))
				{
					pool.Add(currentItemToCache, new ShareProps
					{
						imgPath = "",
						text = text
					});
				}
			}

			// Lowercased so that the watcher Filter and the written file use the same name.
			string screenShotName = $"{name}.png".ToLower();
			this.imageCallback = imageCallback;
			watcher.Filter = screenShotName;

			StartCoroutine(screenShot(rect, screenShotName));
		}

		private IEnumerator screenShot(Rect rect, string filename)
		{
			// Waits until the frame has rendered so that ReadPixels reads the finished screen.
			yield return new WaitForEndOfFrame();

			// step records how far the try block got, for the error log.
			string step = "0";
			
			try
			{
				step+= ".1";
				
				// Width and height are truncated, for example 300.7 becomes 300.
				screenShotTexture = new Texture2D((int)rect.width, (int)rect.height);
				screenShotTexture.ReadPixels(rect, 0, 0);
				screenShotTexture.Apply();

				step+= ".2";
				
				byte[] bytes = screenShotTexture.EncodeToPNG();
				screenShotFile = File.Open(Application.persistentDataPath + "/" + filename, FileMode.Create);

				step+= ".3";
				
				screenShotWriter = new BinaryWriter(screenShotFile);
				screenShotWriter.Write(bytes);
				screenShotWriter.Flush();
				screenShotWriter.Close();

				step+= ".4";
				
				// Success does not call imageCallback here; that waits for the watcher event.
				Utils.log($"screenShot - CheckImageToShare:{CheckImageToShare(currentItemToCache)}");
			}
			catch(Exception e)
			{
				Utils.log($"screenShot error - step:{step}");
				
				Utils.logError(e, false);
				imageCallback?.Invoke(false);
				Clear();
			}
		}

		/// <summary>
		/// Called on a watcher thread, so pool access is locked and the callback and Clear run
		/// through MainThread.
		/// </summary>
		private void cacheCompleted(object source, FileSystemEventArgs e)
		{
			lock(pool)
			{
				// Events that arrive after Clear find an empty name and are ignored.
				if(string.IsNullOrEmpty(currentItemToCache)) return;

				if(!pool.ContainsKey(currentItemToCache))
				{
					throw new ZalrotorException("SocialShare cached item lost");
				}

				pool[currentItemToCache].imgPath = e.FullPath;
			}

			MainThread.invoke(() =>
			{
				Utils.log($"cacheCompleted: {e.FullPath}");

				imageCallback?.Invoke(true);
				
				Clear();
			});
		}
		
		private void cacheError(object source, ErrorEventArgs e)
		{
			Utils.logError(e.GetException(), false);

			MainThread.invoke(() =>
			{
				imageCallback?.Invoke(false);
				
				Clear();
			});
		}
		
		/// <summary>
		/// Runs inside imageCallback, before cacheCompleted's own Clear, so the pool entry is still
		/// present.
		/// </summary>
		private void Share(string name, UnityAction<bool> callback = null)
		{
			if(CheckImageToShare(name)) 
			{
				Utils.log($"Share: {name}, imagePath: " + pool[name].imgPath);
				
				PlatformCom.ME.socialShare(pool[name].text, XInviteController.ME.inviteLink, pool[name].imgPath, appName);

				callback?.Invoke(true);
			}
			else
			{
				Utils.logError("SocialShare: no image cache to share");
				
				callback?.Invoke(false);
			}

			Clear();
		}
		
		private bool CheckImageToShare(string name) => CheckPool(name);

		private bool CheckPool(string name) => pool.ContainsKey(name) && File.Exists(pool[name].imgPath);
		
		/// <summary>
		/// Closes the writer and file, destroys the texture and empties the pool, so each share
		/// starts fresh.
		/// </summary>
		private void Clear()
		{
			imageCallback = null;

			lock(pool)
			{
				currentItemToCache = "";

				pool.Clear();
			}

			screenShotFile?.Close();
			screenShotWriter?.Close();
			
			if(screenShotTexture != null)
				Destroy(screenShotTexture);
		}
	}
}
