/*
 * Creates one Android Java object on first use, then on every call asks it to send mail with a
 * fixed application id.
 */
using UnityEngine;

public class Otoiawase {
	private const string CLASS_PATH = "priritec.melretor.otoiawase.OtoiawaseActivity";
	private const string PROC_METHOD_NAME = "sendMail";

	private AndroidJavaObject JavaClass;

	public void OtoiawaseProc() {
		if (JavaClass == null) {
			// クラスの呼び出し
			JavaClass = new AndroidJavaObject (CLASS_PATH);
		}

		//呼出すメソッドの名前と引数(アプリ番号指定)
		JavaClass.Call(PROC_METHOD_NAME, "YOUR_APP_ID");

	}
}
