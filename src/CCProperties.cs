using System;
using System.Collections;

namespace cyredex
{

	/// <summary>
	/// Class to handle lookup between keys and values.
	/// </summary>
	class CCProperties : Hashtable
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="cyredex.CCProperties"/> class.
		/// </summary>
		public CCProperties()
		{

		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="cyredex.CCProperties"/> class.
		/// </summary>
		/// <param name='props'>
		/// <see cref="String"/>
		/// </param>
		/// <param name='separator'>
		/// Single Char or custom <see cref="String"/>
		/// </param>
		public CCProperties(string props, String separator)
		{
			// Multi-character separators are first rewritten to "|", so any "|" already in props
			// also splits pairs.
			String[] pairs;
			if(separator.Length > 1)
			{
				String tmp = props.Replace(separator,"|");
				pairs = tmp.Split("|".ToCharArray());
			}
			else
			{
				pairs = props.Split(separator.ToCharArray());
			}
				
				foreach(String pair in pairs)
				{
					// Only entries with exactly one '=' are kept; a repeated key keeps its
					// last value.
					String[] keypair = pair.Split("=".ToCharArray());
					if(keypair.Length == 2)
						this[keypair[0]] = keypair[1];
				}
		}
	}
}
