/*
 * Keeps a background connection to the notice server and turns each received line into a queued
 * PubservMessage. MainLoop sends the email as the first line, reads lines until the stream ends or
 * fails, and then reconnects, until Disconnect is called. HandleLine runs on that thread and ReadNext
 * on the caller's thread, so both take lock(this) on the shared queue.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using System;

using System.Collections.Generic;




public class PubservClient
{
	private string mEmail;
	private TcpClient mClient;
	/// <summary>
	/// Volatile because Disconnect sets it on the caller's thread, and the loop thread reads it
	/// after the socket is closed.
	/// </summary>
	private volatile bool mDisconnect = false;
	private Thread mThread;

	private int mConnectAttempt = 0;
	
	public PubservClient(string email)
	{
		mEmail = email;
	}
	
	public string Email {  get {  return mEmail; } }
	
	List<PubservMessage> mMessageList = new List<PubservMessage>();

	public void Connect()
	{
		mDisconnect = false;
		mThread = new Thread(MainLoop);
		mThread.IsBackground = true;
		mThread.Start();
	}
	
	public void Disconnect()
	{
		Debug.Log("PubservClient Disconnect()");
		mDisconnect = true;
		if (mClient != null) {
			mClient.Close();
			mClient = null;
		}
	}
	
	public bool Connected
	{
		get {
			try {
				return mClient != null && mClient.Connected;
			} catch {
				return false;	
			}

		}
	}
	
	public PubservMessage ReadNext()
	{
		lock(this) {
			if (mMessageList.Count == 0) {
				return null;
			}

			PubservMessage ret =  mMessageList[0];
			mMessageList.RemoveAt(0);
			return ret;
		}
	}
	
	private void HandleLine(string line)
	{
		Debug.Log("PubServRCV:" + line + ".");

		// Keep-alive lines are dropped, but their arrival still restarts the 90-second receive
		// timeout.
		if (line == "***PING***") {
			return;
		}

		PubservMessage msg;
		
		try {
			// The first space-separated word is removed before parsing; a line with no space is
			// parsed whole.
			msg = PubservMessage.Parse(line.Substring(line.IndexOf(' ')+1).Trim() );

		} catch (Exception e) {
			Debug.LogError("Error parsing " + line + " " + e);
			return;
		}		
		
		lock(this) {
			mMessageList.Add(msg);
		}
	}

	void log (string s)
	{
		Debug.Log( s );
	}

	private void MainLoop()
	{
		while (!mDisconnect) {

			try {
				log("Connecting to pubserv as " + mEmail + ".");
				mClient = new TcpClient();
				mClient.ReceiveTimeout = 90 * 1000; //90 seconds

				mClient.Connect(OnlineInfoManager.HOST, OnlineInfoManager.PUBSERV_PORT);

				var stream = mClient.GetStream();

				var writer = new StreamWriter(stream);
				writer.WriteLine(mEmail);
				writer.Flush();

				var reader = new StreamReader(stream);
				
				mConnectAttempt = 0;
				log("Connected to pubserv as " + mEmail + ".");

				while (true) {

					var line = reader.ReadLine();

					// A closed stream leaves the loop without an exception, so the outer loop
					// reconnects at once, with no delay.
					if (line == null)
						break;
					
					HandleLine(line);
				}
				
			} catch (Exception e) {
				log("PubservClient Disconnect " + e);
				// If the cancel flag is true, then the caller must have disconnected, so
				// just leave the loop and exit the thread.

				if (mDisconnect)
					return;
				
				// Something terrible has happened; we need to wait and connect again.
				mConnectAttempt++;

				// The delay grows with the square of the failed attempts and is capped at ten
				// seconds: 1 s, 4 s, 9 s, then 10 s. A successful connect resets the count.
				int wait = Math.Min(mConnectAttempt * mConnectAttempt * 1000, 10000);
				
				Thread.Sleep(wait);

			} finally {
				try {
					mClient.Close();
				} catch {
				}
			}
		}
	}
	
}
