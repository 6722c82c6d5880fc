using System.Collections;
using System.Collections.Generic;

using Debug = UnityEngine.Debug;

public class Notification {
	public object sender;			// who sent the notification
	public string name;				// what is the notification's id
	public Hashtable data;			// data passed along with notification
	
	public Notification(object sender, string name, Hashtable data) {
		this.sender = sender;
		// Names are lower-cased everywhere, so lookups ignore case.
		this.name = name.ToLower();
		this.data = data;
	}
}

public class RegisteredNotification {
	public delegate void notificationDelegate(Notification notif);
	public bool once;
	public notificationDelegate callback;

	public RegisteredNotification(notificationDelegate callback, bool once) {
		this.callback = callback;
		this.once = once;
	}
}

public class NotificationCenter {
	private static NotificationCenter m_defaultCenter;
	
	private Dictionary<string, List<RegisteredNotification>> notifications;
	
	// Singleton
	public static NotificationCenter defaultCenter {
		get {
			if (m_defaultCenter != null) {
				return m_defaultCenter;
			} else {
				m_defaultCenter = new NotificationCenter();
				return m_defaultCenter;
			}
		}
	} 

	/** 
	Subscribe to a notification-id using a method of the specified signature
	*/
	public void RegisterObserver(string notificationName, RegisteredNotification.notificationDelegate callback) {
		// Created on first registration; Post and Remove return early until then.
		if (notifications == null) {
			notifications = new Dictionary<string, List<RegisteredNotification>>();
		}
		List<RegisteredNotification> cbs;
		if (!notifications.TryGetValue(notificationName.ToLower(), out cbs)) {
			cbs = new List<RegisteredNotification>();
			notifications.Add(notificationName.ToLower(), cbs);
		}
		if (cbs != null) {
			// Registering the same callback twice adds two entries, so it runs twice per post;
			// RemoveObserver removes all matching entries.
			cbs.Add(new RegisteredNotification(callback, false));
		}
	}

	/**
	register to observe the notification for only 1 time
	*/
	public void RegisterObserverOnce(string notificationName, RegisteredNotification.notificationDelegate callback) {
		if (notifications == null) {
			notifications = new Dictionary<string, List<RegisteredNotification>>();
		}
		List<RegisteredNotification> cbs;
		if (!notifications.TryGetValue(notificationName.ToLower(), out cbs)) {
			cbs = new List<RegisteredNotification>();
			notifications.Add(notificationName.ToLower(), cbs);
		}
		if (cbs != null) {
			cbs.Add(new RegisteredNotification(callback, true));
		}
	}
	
	/** 
	Remove subscription to the mentioned notification
	*/
	public bool RemoveObserver(string notificationName, RegisteredNotification.notificationDelegate callback) {
		// Empty name, null callback or no registrations yet returns false and changes nothing.
		if (notificationName == string.Empty || callback == null || notifications == null)
			return false;
		
		List<RegisteredNotification> cbs;
		if (notifications.TryGetValue(notificationName.ToLower(), out cbs)) {
			int removed = 0;
			int total = cbs.Count;

			int i = 0;
			// i advances only when nothing was removed, because RemoveAt shifts later entries into
			// index i.
			while (i < total) {
				if (cbs[i].callback == callback) {
					cbs[i].callback = null;
					cbs.RemoveAt(i);
					total--;
					removed++;
				} else {
					i++;
				}
			}

			if (removed == 0) {
				return false;
			} else {
				return true;
			}
		} else {
			return false;
		}
	}
	
	/**
	Use to broadcast a event of a specific type to all subscribers
	*/
	public void PostNotification(object sender, string notificationName, Hashtable data = null) {
		if (notifications == null || notificationName == string.Empty) 
			return;
		
		List<RegisteredNotification> cbs;
		if (!notifications.TryGetValue(notificationName.ToLower(), out cbs)) {
			return;
		}
		
		if (cbs == null) return;

		int index = 0;
		// The post walks a copy, so observers added during a callback are not called in this post,
		// and ones removed during it (RemoveObserver clears their callback) are skipped.
		List<RegisteredNotification> posting = new List<RegisteredNotification>(cbs);
		int total = posting.Count;
		while (index < total) {
			RegisteredNotification reg = posting[index];
			// Each observer gets its own Notification, but all share the same data Hashtable.
			Notification notif = new Notification(sender, notificationName.ToLower(), data);
			RegisteredNotification.notificationDelegate cb = reg.callback;
			index++;
			if (cb == null) continue;

			if (reg.once) {
				// A once-observer is removed before its callback runs, so a repost from inside it
				// will not call it again.
				cbs.Remove(reg);
				reg.callback = null;
			}
			
			cb(notif);
		}
	}
}
