/*
 * Small serializable payloads, each setting one string field through its constructor, plus an
 * entry that maps a JSON "recommand" array onto a list of LobbyRecommandItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace ResClassify
{
	[System.Serializable]
	public class CopyMapTitleBody
	{
		public string title;
		public CopyMapTitleBody(string title){
			this.title = title;
		}

	}
	[System.Serializable]
	public class CopymapDesBody{
		public string description;
		public CopymapDesBody(string description){
			this.description = description;
		}
	}

	[System.Serializable]
	public class CopyMapCatalogBody{
		[JsonProperty("name")]
		public string name;
		public CopyMapCatalogBody(string name){
			this.name = name;
		}
	}
    [System.Serializable]
	public class LobbyRecommandEntry
	{
		/// <summary>
		/// The list starts empty, so JSON without a "recommand" key leaves an empty list rather
		/// than null.
		/// </summary>
		[JsonProperty("recommand")]
		public List<LobbyRecommandItem> items = new List<LobbyRecommandItem>();

        public List<LobbyRecommandItem> GetItems()
        {
            // Returns the list itself, not a copy, so changes made by callers show up in this
            // entry.
            return items;
        }
    }
	
}
