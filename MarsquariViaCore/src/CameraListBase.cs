using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Subjects;

namespace Mars.quariVia.Core
{
	/// <summary>
	/// Cameras plugged in
	/// </summary>
	public abstract class CameraListBase
	{
		protected readonly Subject<bool> cameraFound = new Subject<bool>();
		protected readonly Subject<Unit> cameraReady = new Subject<Unit>();

		/// <summary>
		/// A new camera was plugged in
		/// </summary>
		public IObservable<bool> CameraFound
		{
			get { return cameraFound; }
		}

		/// <summary>
		/// The cameras found can be connected
		/// </summary>
		public IObservable<Unit> CameraReady
		{
			get { return cameraReady; }
		}

		public abstract ReadOnlyCollection<ICameraInfo> Get();
	}
}
