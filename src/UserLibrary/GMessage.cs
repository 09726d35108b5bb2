/*
 * Subclass of AdventureMessage that only forwards Awake to the base and lets every custom script
 * check pass.
 */
using UnityEngine;

namespace UserLibrary
{
	public class GMessage : AdventureMessage<GMessage>
	{
		/*==========
		//Awake
		==========*/
		new protected void Awake()
		{
			base.Awake();
		}


		//ゲームによってはこれを実行する必要がないかもしれない
		//よってゲーム上で関数を動かす,動かさないでの記述でゲーム処理に対応
		//_isGoNext は開く　改ページへ飛ぶ処理
		public override bool CheckCustomScript(bool _isGoNext)
		{
			return true;
		}
	}
}
