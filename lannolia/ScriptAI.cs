using UnityEngine;

using System;

using System.Threading;

/// <summary>
/// AI 思考スレッドサンプル
/// </summary>
namespace lannolia
{
	/// <summary>
	/// Runs a worker thread in step with the frame loop. Awake creates the mutex already owned by
	/// the main thread, and ReleaseMutex only works on the owning thread, so Update can hand it
	/// over once per frame. OnDestroy ends the worker and releases the mutex.
	/// </summary>
	public class ScriptAI : MonoBehaviour {
		
		// 思考スレッド
		private Thread thread;
		
		// メインループとの同期用
		private Mutex mainLoop;
		// 思考スレッドが Mutex を取ったことをメインループへ知らせる
		private AutoResetEvent workerTook = new AutoResetEvent(false);
		// 破棄されたら思考スレッドを終了する
		private volatile bool threadEnd;
		
		
		// 初期化
		void Awake()
		{
			// メインループ同期用 Mutex を生成
			mainLoop = new Mutex(true);
			
			// 思考スレッドを生成
			thread = new Thread(ThreadWorker);
			
		}
		
		// 初期化処理がそろったので、まず最初の思考スレットの動作
		void Start()
		{
			if(mainLoop == null)
			{
				// 未生成の場合はここで生成
				mainLoop = new Mutex(true);
			}
			
			// 生成が終了したので思考スレットを開始
			thread.Start();
		}
		
		// アプリケーションが終了したので思考スレットを破棄
		void OnApplicationQuit()
		{
			thread.Abort();
		}
		
		// 破棄されたので思考スレッドを終了させ、Mutex を解放
		void OnDestroy()
		{
			threadEnd = true;
			mainLoop.ReleaseMutex();
		}
		
		/// <summary>
		/// 思考スレッド（ここで思考ルーチンを作成してください）
		/// </summary>
		void ThreadWorker()
		{
			try
			{
				_ThreadWorker();
			}
			catch(Exception e)
			{
				// Abort in OnApplicationQuit raises ThreadAbortException here. That is the normal
				// way out, so it is not logged.
				if(!(e is ThreadAbortException))
				{
					Debug.LogError ("Unexpected Death:"+e);
				}
			}
		}
		
		/// <summary>
		/// 描画メインループ
		/// </summary>
		void Update()
		{
			try
			{
				// 少しの処理を実行して思考スレッドの処理時間と合わせ
				mainLoop.ReleaseMutex();
				// The mutex is taken again only after the worker has taken it, so the worker takes
				// one pass in between. This wait holds the frame until the worker releases it.
				workerTook.WaitOne();
				mainLoop.WaitOne ();
			}
			catch(Exception e)
			{
				Debug.LogError ("Mutex err:"+e);
			}
		}
		
		/// <summary>
		/// 思考スレッド用処理 描画等はここにかかずにリアルタイムでは使用できない計算だけこちらに書いてください
		/// </summary>
		void _ThreadWorker()
		{
			while(!threadEnd)
			{
				// CPUに余った分の処理を任せて思考スレットを低速にしているのでこちらも少々遅延
				Thread.Sleep(0);
				mainLoop.WaitOne();
				workerTook.Set();
				mainLoop.ReleaseMutex();
			}
		}
	}
}
