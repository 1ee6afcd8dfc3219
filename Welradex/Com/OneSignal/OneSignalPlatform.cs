/*
 * Declares the calls that a platform-specific OneSignal push-notification backend must provide:
 * log levels, push registration, tags, subscription state, posting notifications, hashed email and
 * location prompts.
 */
using System;
using System.Collections.Generic;

namespace Com.OneSignal
{
    public interface OneSignalPlatform
    {
        void SetLogLevel(OneSignal.LOG_LEVEL logLevel, OneSignal.LOG_LEVEL visualLevel);
        void RegisterForPushNotifications();
        void SendTag(string tagName, string tagValue);
        void SendTags(IDictionary<string, string> tags);
        /// <summary>
        /// Every member returns void, so tag data, ids or outcomes must reach callers some other
        /// way than a return value.
        /// </summary>
        void GetTags();
        void DeleteTag(string key);
        void DeleteTags(IList<string> keys);
        void IdsAvailable();
        void SetSubscription(bool enable);
        void PostNotification(Dictionary<string, Object> data);
        void SyncHashedEmail(string email);
        void PromptLocation();
    }
}
