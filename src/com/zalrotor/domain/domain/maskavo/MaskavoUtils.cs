/*
 * Joins and splits phone payloads of the form "countryCode.numbers".
 */
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using UnityEngine;
using System;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.domain.main;

namespace com.zalrotor.domain.domain.maskavo {
	
	public class MaskavoUtils {

		public static string phoneToPayload(string countryCode, string numbers){
			// For example "33" and "612345678" give "33.612345678".
			return countryCode + "." + numbers;
		}

		public static void payloadToPhone(string payload, out string countryCode, out string numbers){
			string[] split = payload.Split ('.');
			// Anything but exactly one dot fails: "33612" splits into one part and "1.2.3" into
			// three, and both throw after logging.
			if (split.Length != 2) {
				Utils.log ("payload: " + payload);
				throw new ZalrotorException ("bad payload");
			}
			countryCode = split [0];
			numbers   = split [1];
		}
	}

}
