using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalyticsManager {

	public static void StartSession () {
		
		#if UNITY_IOS
			LocalyticsiOS.setCurrentSessionAppKey("YOUR_IOS_APP_KEY");
		#elif UNITY_WP8
			LocalyticsWP8.setCurrentSessionAppKey("YOUR_WP8_APP_KEY");
		#elif UNITY_ANDROID
			LocalyticsAndroid.startSession("YOUR_ANDROID_APP_KEY");
		#endif
	}
	
	public static void EnableLogging () {
		#if UNITY_IOS
			LocalyticsiOS.enableLogging();
		#elif UNITY_WP8
			LocalyticsWP8.enableLogging();
		#elif UNITY_ANDROID
			LocalyticsAndroid.setLoggingEnabled(true);
		#endif
	}
	
	public static void DisableLogging () {
		#if UNITY_IOS
			LocalyticsiOS.disableLogging();
		#elif UNITY_WP8
			LocalyticsWP8.disableLogging();
		#elif UNITY_ANDROID
			LocalyticsAndroid.setLoggingEnabled(false);
		#endif
	}
	
	public static void TagEvent (string eventName) {
		#if UNITY_IOS
			LocalyticsiOS.tagEvent(eventName);
		#elif UNITY_WP8
			LocalyticsWP8.tagEvent(eventName);
		#elif UNITY_ANDROID
			LocalyticsAndroid.tagEvent(eventName);
		#endif
	}
	
	public static void TagEvent (string eventName, string attributeName, string attributeValue) {
		var attributes = new Dictionary<string, string>() {
			{attributeName, attributeValue}
		};
		#if UNITY_IOS
			LocalyticsiOS.tagEvent(eventName, attributes);
		#elif UNITY_WP8
			LocalyticsWP8.tagEvent(eventName, attributes);
		#elif UNITY_ANDROID
			LocalyticsAndroid.tagEventWithAttributes(eventName, attributes);
		#endif
	}
	
	public static void TagEvent (string eventName, Dictionary<String, String> attributes) {
		#if UNITY_IOS
			LocalyticsiOS.tagEvent(eventName, attributes);
		#elif UNITY_WP8
			LocalyticsWP8.tagEvent(eventName, attributes);
		#elif UNITY_ANDROID
			LocalyticsAndroid.tagEventWithAttributes(eventName, attributes);
		#endif
	}
	
	public static void TagEvent(string eventName, Dictionary<String, String> attributes, List<String> reportAttributes, long customerValueIncrease) {
		#if UNITY_IOS
		 	LocalyticsiOS.tagEvent(eventName, attributes, reportAttributes.ToArray(), customerValueIncrease);
		#elif UNITY_WP8
		#elif UNITY_ANDROID
		 	LocalyticsAndroid.tagEventWithAttributesAndReportAttributes(eventName, attributes, reportAttributes, customerValueIncrease);
		#endif
	}
	
	public static void SetCustomerAttribute (string identifier, string value) {
		#if UNITY_IOS
			LocalyticsiOS.setCustomerAttribute(identifier, value);
		#elif UNITY_WP8
			LocalyticsWP8.setCustomerAttribute(identifier, value);
		#elif UNITY_ANDROID
			LocalyticsAndroid.setCustomerData(identifier, value);
		#endif
	}
	
	public static void SetCustomerName (string customerName) {
		#if UNITY_IOS
			LocalyticsiOS.setCustomerName(customerName);
		#elif UNITY_ANDROID
			LocalyticsAndroid.setCustomerData("customer_name", customerName);
		#endif
	}
	
	public static void TagScreen (string screenName) {
		#if UNITY_IOS
			LocalyticsiOS.tagScreen(screenName);
		#elif UNITY_ANDROID
			LocalyticsAndroid.tagScreen(screenName);
		#endif
	}
}
