/*
 * Holds the localized string table sent by the server and answers lookups with @name@ placeholder
 * substitution. Dictio is a singleton command register. execute stores the received Diction and
 * then merges in the pairs queued by preLoad, so those pairs must be queued before the reply
 * arrives. A missing key or an unloaded table is logged and returns a fixed marker string instead
 * of throwing.
 */
using System.Collections.Generic;
using com.zalrotor.domain.remoting;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using System;

namespace com.zalrotor.domain.domain.dictio
{
	public sealed class Dictio : RemoteCommandRegister
	{
		public static readonly Dictio ME = new Dictio();
		
		private Diction 												dictio;
		/// <summary>
		/// Pairs queued by preLoad. They are never cleared, so they are pushed again into every
		/// Diction that execute receives.
		/// </summary>
		private readonly List<KeyValuePair<string, string>> 			keys = new List<KeyValuePair<string, string>>();
		
		Dictio()
		{ }
		
		public bool isNull
		{
			get { return (dictio == null); }
		}
		
		public string get(string key, params KeyValuePair<string, string>[] vars)
		{
			// The key is lowercased, so only entries stored under lowercase keys can match. A null
			// table also gives null and falls through to miss.
			string ret = dictio?.get(key.ToLower());
			if (ret == null)
				return miss(key);
				
			if (vars != null)
				foreach (KeyValuePair<string, string> var in vars)
					ret = ret.Replace("@" + var.Key + "@", var.Value);
					
			return ret;
		}
		
		public string getUpper (string key, params KeyValuePair<string, string>[] vars)
        {
            return get(key, vars).ToUpper();
        }
		
		public string getLower(string key, params KeyValuePair<string, string>[] vars)
		{
			return get(key, vars).ToLower();
		}
		
		string miss(string key)
		{
			if (isNull) Utils.logWrap ("dictio is null");
			else
			{
				Utils.log ("dictio key " + key);
				Utils.logError ("missing dictio key");
			}
			// Both failure cases return the same non-null marker, so the upper, lower and
			// first-letter variants can still transform it.
			return "A0?";
		}
		
		public string getTentative (string key)
		{
			return get(key.ToLower());
		}
	
		public bool containsKey(string key)
		{
			// Unlike get, this does not lowercase the key. It returns false when no table is
			// loaded.
			return dictio?.contains(key) == true;
		}
		
		public string getFirstLetterUpper(string key, params KeyValuePair<string, string>[] vars)
		{
			string str = get(key, vars);
			// Empty text is returned unchanged so ar[0] is never read on an empty array.
			if (str.Length == 0) return str;
			
			char[] ar = str.ToCharArray();
			ar[0] = char.ToUpper(ar[0]);
			
			return new string(ar);
		}
		
		void push(string key, string value)
		{
			// A key the server already sent wins, and the queued value is dropped with a log line.
			if (containsKey(key))
			{
				Utils.logWrap ("remove key=" + key + " from Dictio.push");
			} else dictio.add(key, value);
		}
		
		public sealed override void execute(Dto dto)
		{
			dictio = dto as Diction;
			if (dictio == null)
				throw new ZalrotorException();
			keys.ForEach(key => push(key.Key, key.Value));
		}
        
        public Dictio preLoad (string key, string value)
        {
            if (keys == null) 
                throw new Exception ("do not add keys after the dictio has been initialized");
            keys.Add (new KeyValuePair<string, string> (key, value));
            return this;
        }
		
		public sealed override Type[] getRegistrees ()
		{
			return new Type[] { typeof(Diction) };
		}
	}
	
	public class Diction : ReplyDto
	{
	    Dictionary<string, string> 		keys;
	    
	    public string get(string key)
	    {
			string ret;
			// Returns null rather than throwing on a miss, which Dictio.get routes to miss.
			if (keys.TryGetValue(key, out ret))
		    	return ret;
		
		    return null;
	    }
	
	    public bool contains(string key)
	    {
		    return keys.ContainsKey(key);
	    }
	
	    public void add(string key, string value)
	    {
		    keys.Add(key, value);
	    }
	
	    public override string ToString()
	    {
		    return "Dictio[" + (keys?.Count ?? 0) + "]";
	    }
	
	    public override void ReadExternal(ucss.amf.IDataInput input)
	    {
            keys = input.ReadDictionary<string, string>();
	    }
	}
}
