/*
 * Message singleton base whose Awake runs the inherited Awake, then an empty Init.
 */
using UnityEngine;

namespace UserLibrary{
	public abstract class AdventureMessage<T> : HpLib_Message<T> where T : SingletonMonoBehaviour<T>{

		protected void Awake(){
			base.Awake();
			Init();
		}

		protected void Init(){

		}
	}
}
