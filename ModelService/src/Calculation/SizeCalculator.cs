/*
 * Runs motor sizing on worker tasks and reports progress and results to a messenger, always
 * marshalling sends onto the dispatcher thread. An error input is answered with CalculationStart
 * followed by that status. A valid source is split into candidate series, and the script and
 * optional transmission results are computed once and shared by every series task. Each non-empty
 * series posts its results and then SeriesCalculationEnd, and CalculationEnd follows after all
 * tasks finish. After Cancel, every later message is dropped.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Linq;

using SyneRia.Core;
using SyneRia.Extensions;
using Calculation.History;
using Calculation.Scripting;
using Calculation;
using GalaSoft.MvvmLight.Messaging;
using ModelService.Component;
using ModelService.Calculation.Results;

namespace ModelService.Calculation
{
	/// <summary>
	/// モーター選定計算を行うクラスです。
	/// </summary>
	public class SizeCalculator
	{
		/// <param name="cts">計算キャンセル用トークン。</param>
		public SizeCalculator(CancellationTokenSource cts)
		{
			this.CancelToken = cts;
		}
		/// <summary>
		/// MVVMの慣わしにUIスレッド以外からアクセスしたくないので、
		/// ディスパッチャというものを持ってきています。
		/// </summary>
		static Dispatcher Dispatcher
		{
			get
			{
				// Outside a running WPF Application this falls back to the dispatcher of the
				// calling thread.
				return Application.Current == null ? Dispatcher.CurrentDispatcher : Application.Current.Dispatcher;
			}
		}

		/// <summary>
		/// 計算キャンセル用トークン。
		/// </summary>
		CancellationTokenSource CancelToken { get; }

		/// <summary>
		/// Get candidates count.
		/// </summary>
		public int SeriesCount { get; private set; }

		/// <summary>
		/// モーター選定計算のキャンセルをリクエストします。
		/// </summary>
		public void Cancel()
		{
			this.CancelToken.Cancel();
		}

		/// <summary>
		/// Dispatcherに基づくスレッドでmessengerにメッセージを送ります。
		/// </summary>
		/// <param name="self">CancelTokenを参照するインスタンス</param>
		/// <param name="messenger">メインスレッドとやりとりしたいmessenger。</param>
		/// <param name="message">送りたいメッセージ。</param>
		static void SendMessage<T>(SizeCalculator self, IMessenger messenger, T message)
		{
			// This check runs before every send, so once Cancel is called no further result or
			// status, including CalculationEnd, reaches the messenger.
			if (self.CancelToken.IsCancellationRequested) {
				return;
			}
			else {
				// Invoke is synchronous, so the worker thread waits until the messenger's handlers
				// finish on the dispatcher thread.
				Dispatcher.Invoke(() => messenger.Send(message));
			}
		}

		/// <summary>
		/// モーターサイジング計算を開始する。
		/// </summary>
		/// <param name="messenger">モーターサイジング計算結果やモーターサイジング計算の実行請求を受け取るメッセンジャ。</param>
		/// <param name="source">モーターサイジングに必要なデータをひとまとめにしたデータ。</param>
		public async Task InvokeAsync(IMessenger messenger, Either<CalculationStatus, CalculationSource> source)
		{
			await source.Fold(
				err => Task.Run(() => {
					SendMessage(this, messenger, CalculationStatus.CalculationStart);
					SendMessage(this, messenger, err);
				}),
				async s => {
					try {
						var cands = s.GetCandidateKeysGroup();
						// SeriesCount counts every group, including empty ones, but tasks are
						// started only for non-empty series. With three groups and one empty,
						// SeriesCalculationEnd is sent twice.
						SeriesCount = cands.Count();
						// Start Calculationを送っておくと、計算中はキャンセルメニューが有効になります。
						SendMessage(this, messenger, CalculationStatus.CalculationStart);
						if (SeriesCount > 0) {
							var self = this;
							// スクリプトに対する入力値がユーザによって手直しされることがあります。
							// しかし、スクリプトの入力値は同じ入力値セットに対して同じ値を返すので、
							// 最初に一回結果が出ればそのまま使うことができます。
							// よって、ここでは最初にスクリプトの結果を取得してから個々の軸について計算を行うようにしています。
							var scriptResult = s.ScriptForMotorSizing();
							// コンバーターでは「コンバーター設定」でチェックを入れたチャネルからの伝達力を、
							// 後段軸は「[減速比/効率/パルスコーダ]設定」で入力された設定値からの伝達力を用いて計算をおこなう
							var transmissionSideResults = Option.AsOption(
								s.IsLinear == false && s.TransmissionCalcData.Count > 0,
								() => new TransmissionSideResults<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter, DecimalMatrix, DecimalMatrixAdapter>(s.TransmissionCalcData, scriptResult, Option<CalcHistory>.None)
							);
							// The token only prevents tasks that have not started from running;
							// running tasks keep computing, but SendMessage suppresses their
							// output. A task cancelled before it starts makes this await throw an
							// OperationCanceledException, which is caught below.
							await Task.WhenAll(
								from series in cands
								where series.Any()
								select Task.Run(() => {
									// If either the motor or the drive capacity is set manually,
									// every candidate key in the series is calculated directly
									// instead of searching for the optimum.
									if (s.MotorOption.IsCapManualSetting || s.DriveOption.IsCapManualSetting) {
										var results = from candKey in series
																	from value in SingleAxisCalculation.CreateResult(candKey, s, scriptResult, transmissionSideResults, Option<CalcHistory>.None)
																	select (CalculationResult)value;
										// Send results
										foreach (var r in results) {
											SendMessage(self, messenger, r);
										}
									}
									else {
										// Non manual setting
										var results = SingleAxisCalculation.SearchOptimumMotor(series, s, scriptResult, transmissionSideResults, Option<CalcHistory>.None);
										// Oversized results are dropped unless their key matches a
										// required candidate by serialized data. The remaining
										// results pass through FilterResults and are sent one by
										// one.
										CalculationResultHelper.FilterResults(results
										.Where(r => !r.IsTooBig
											|| (r.IsTooBig
												&& s.RequiredCandidates.Any()
												&& s.RequiredCandidates.Any(key => key.EqualSerializeData(r.MotorizeKey)))))
										.ForEach(result => SendMessage(self, messenger, result));
									}
									// 2系列終了で送る
									SendMessage(self, messenger, CalculationStatus.SeriesCalculationEnd);
								}, self.CancelToken.Token)
							);
							// Calculation End を送るとキャンセルメニューは無効化されます。
							SendMessage(this, messenger, CalculationStatus.CalculationEnd);
						}
						else {
							SendMessage(this, messenger, CalculationStatus.NoMotorDrive);
						}
					}
					catch (OperationCanceledException) {
						// Task.WhenAllなのでどっちかがCancelすると両方Cancelされる。その例外処理用です。
					}
					catch (Exception ex) {
						// 計算で例外出たとき用
						SendMessage(this, messenger, CalculationStatus.CalculationStart);
						// CalculationStart is sent again before CalculationError, so the listener
						// receives a start even when the failure happened before the first one was
						// sent.
						SendMessage(this, messenger, CalculationStatus.CalculationError);
						var ae = ex as AggregateException;
						// Overflow, out-of-memory and divide-by-zero failures end here after the
						// error status. Any other single exception is rethrown.
						if (!(ex is OverflowException)
						&& !(ex is OutOfMemoryException)
						&& !(ex is DivideByZeroException)) {
							if (ae == null) throw;
							// Handle rethrows an AggregateException holding only the inner
							// exceptions that are not of those three types. If all inner
							// exceptions match, nothing is thrown.
							ae.Handle(e => e is OverflowException || e is OutOfMemoryException || e is DivideByZeroException);
						}
					}
				}
			);
		}
	}
}
