using UnityEngine;

public class NewsLib {
	private const string CLASS_PATH = "priritec.melretor.news_lib.NewsActivity";
	private const string CREATE_METHOD_NAME = "create";
	private const string SHOW_METHOD_NAME = "showNews";
	private const string HIDE_METHOD_NAME = "hideEverything";
	private const string RESUME_METHOD_NAME = "OnResume";
	private const string PAUSE_METHOD_NAME = "OnPause";

	private AndroidJavaObject JavaClass;

	public NewsLib(){
	}

	// 表示処理
	public void NewsShow(){
		// A live handle means the panel is already shown, so repeated calls do not create a second
		// Java instance.
		if (JavaClass != null) {
			return;
		}

		// クラスの呼び出し
		JavaClass = new AndroidJavaObject (CLASS_PATH);

		// 初期化
		JavaClass.Call (CREATE_METHOD_NAME, 0, Screen.height);

		// 表示
		JavaClass.Call (SHOW_METHOD_NAME);
	}

	// 非表示処理
	public void NewsHide(){
		if (JavaClass == null) {
			return;
		}

		JavaClass.Call (HIDE_METHOD_NAME);
		// Dropping the handle lets the next NewsShow create and show the panel again.
		JavaClass = null;
	}

	// ニュースのレジュメ処理
	public void NewsResume(){
		// Resume may run before any show: there is no panel to resume yet.
		if (JavaClass == null) {
			return;
		}
		JavaClass.Call (RESUME_METHOD_NAME);
	}

	// ニュースのポーズ処理
	public  void NewsPause(){
		if (JavaClass == null) {
			return;
		}
		// The handle is kept, so resume and hide reach the panel that is shown.
		JavaClass.Call (PAUSE_METHOD_NAME);
	}

}
