/*
 * Logs a warning at most once per run: the shared logged flag blocks every later call through
 * either overload.
 */
using UnityEngine;

namespace RootMotion {
	//Log warning messages.
	public static class Warning {
		
		public delegate void Logger(string message);
		public static bool logged;
		
		// Log a message
		public static void Log(string message, Logger logger, bool logInEditMode = false) {
			// In edit mode nothing is logged unless logInEditMode is true.
			if (!logInEditMode && !Application.isPlaying) return;
			
			if (logged) return;
			
			if (logger != null) logger(message);
			// Set even when logger is null, so a null logger still suppresses later warnings.
			logged = true;
		}
		
		// Log a message
		public static void Log(string message, Transform context, bool logInEditMode = false) {
			if (!logInEditMode && !Application.isPlaying) return;
			
			if (logged) return;
			
			Debug.LogWarning(message, context);
			logged = true;
		}
	}
}
