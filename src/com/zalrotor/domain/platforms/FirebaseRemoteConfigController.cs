/*
 * Keeps one shared instance, ME, created when the class loads, whose constructor fills a private
 * dictionary of default settings keyed by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.zalrotor.domain.platforms
{
    public class FirebaseRemoteConfigController
    {
        public static readonly FirebaseRemoteConfigController ME = new FirebaseRemoteConfigController();

        private readonly Dictionary<string, object> defaults = new Dictionary<string, object>();


        public FirebaseRemoteConfigController()
        {
            // Dictionary.Add throws on a repeated key, so each default name can be added once.
            defaults.Add("testProperty", "DEFAULT MESSAGE FIREBASE!!");
        }
    }
}
