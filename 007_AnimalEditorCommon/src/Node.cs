/*
 * Builds a tree by walking INodeInfo objects recursively through GetChilds and wrapping each in a
 * Node.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AnimalEditor.Common {
	//木構造
	public class Node<T> where T : class, INodeInfo {
		public T Info;
		public IList<Node<T>> childNodes;

		public static Node<T> GetNode(T nodeInfo){
			// A null or invalid info logs and returns null, so such children end up as null
			// entries in childNodes.
			if(nodeInfo == null || !nodeInfo.Valid) {
				Debug.Log(nodeInfo);
				return null;
			}
			var nodeList = new List<Node<T>>();
			var childs = nodeInfo.GetChilds();
			if(childs != null) {
				foreach(var child in childs) {
					Debug.Log(string.Format("{0} -> {1}", child.GetType().ToString(), typeof(T).ToString()));
					// Each child is cast to T, which throws if a child is another type.
					nodeList.Add(Node<T>.GetNode((T)child));
				}
			}

			return new Node<T>{
				Info = nodeInfo,
				childNodes = nodeList,
			};
		}
	}
}
