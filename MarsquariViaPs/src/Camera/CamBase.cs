using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Mars.quariVia.Ps.Camera.Sys;
using Mars.quariVia.Ps.Camera.Sys.Const;
using Mars.quariVia.Ps.Camera.Sys.LibUsbPtp;
using LibUsbDotNet;
using Mars.Common;
using System.Runtime.InteropServices;
using Mars.Common.Logging;
using Mars.Common.Exceptions;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

namespace Mars.quariVia.Ps.Camera
{
	/// <summary>
	/// Базовый класс для камер Canon
	/// </summary>
	public class CamBase
	{
		#region Member objects

		// port for LibUsb communications
		private PTP ptpDeviceLU;

		// system usb device
		private UsbDevice usbDevice;

		/// <summary>
		/// Исключение для ошибок камер Canon
		/// </summary>
		public class CamException : MarsException
		{
			public CamException(string msg) : base(msg) {  }
		}

		/// <summary>
		/// Исключение: USB устройство не найдено
		/// </summary>
		protected class UsbDeviceNotFoundException : CamException
		{
			public UsbDeviceNotFoundException() : base("Usb device not found!") { }
		}

		/// <summary>
		/// Исключение слабого заряда батарейки
		/// </summary>
		public class LowBatteryLevelException : Exception
		{
		}

		/// <summary>
		/// Сравнение данных о файлах по имени файла
		/// </summary>
		protected class FileNameComparer : IComparer<FileInfo>
		{
			public int Compare(FileInfo a, FileInfo b)
			{
				// Comparer<string>.Default is culture-sensitive, not ordinal.
				return Comparer<string>.Default.Compare(a.fileName, b.fileName);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Параметры установленные для камеры
		/// </summary>
		public ParametersData Parameters { get; protected set; }
		/// <summary>
		/// Версия PSm запущенного на камере
		/// </summary>
		public string CamPSmVersion { get; protected set; }
		/// <summary>
		/// Версия прошивки камеры
		/// </summary>
		public string CamFirmwareVersion { get; protected set; }

		

		/// <summary>
		/// Fixed 80 ms for every model.
		/// </summary>
		public TimeSpan PreviewFrameTimeout
		{
			get { return TimeSpan.FromMilliseconds(80); }
		}

		#endregion

		#region protected fields
		/// <summary>
		/// Максимальное число циклов ожидания изменения зума
		/// </summary>
		protected int zoomTimeout = 100;

		/// <summary>
		/// Time of the last VideoSettings fetch; getRawLivePreview fetches again once this is more
		/// than 3 seconds old.
		/// </summary>
		protected DateTime prevVideoSettingsUpdate;
		protected VideoSettings videoSettings;
		/// <summary>
		/// Cleared for good after the first failed VBat query that is not a low-battery result,
		/// after which the battery level is always reported as Unknown.
		/// </summary>
		protected bool supportVBat = true;

		/// <summary>
		/// Информация о текущей камере
		/// </summary>
		protected CameraInfo cameraInfo;

		/// <summary>
		/// Работа команды Shoot была завершена
		/// </summary>
		protected bool isShootFinished = false;

		/// <summary>
		/// Работа команды setZoom была завершена
		/// </summary>
		protected bool isZoomFinished = false;

		/// <summary>
		/// С камера было послано событие что была нажата кнопка съемки
		/// </summary>
		protected bool isShootPressed = false;

		/// <summary>
		/// Предыдущее значение уровня заряда
		/// </summary>
		protected int prevBatLevel = -1;

		/// <summary>
		/// Exponential moving average for battery level
		/// </summary>
		protected EMA batteryLevel;

		/// <summary>
		/// Battery level EMA length
		/// </summary>
		private const int batteryLevelEMALen = 50;

		/// <summary>
		///  Ширина буфера кадра LV в прошлом цикле
		/// </summary>
		private uint prev_preview_width = UInt32.MaxValue;

		/// <summary>
		/// Высота буфера кадра LV в прошлом цикле
		/// </summary>
		private uint prev_preview_height = UInt32.MaxValue;
		#endregion

		#region Public methods

		/// <summary>
		/// Общий констуктор для всех камер Canon 
		/// </summary>
		/// <param name="info">Информация о камере</param>
		/// <param name="pd">Параметры камеры</param>
		protected CamBase(CameraInfo info, ParametersData pd)
		{
			cameraInfo = info;
			Parameters = pd;

			// Only the PTP channel is created here; OpenSession must still be called before
			// transactions.
			InitLibUsbCam();
		}

		/// <summary>
		/// Открытие соединения с камерой через драйвер libusb
		/// </summary>
		protected void InitLibUsbCam()
		{
			usbDevice = cameraInfo.Device;
			ptpDeviceLU = new PTP(new UsbDeviceAdapter(usbDevice));
		}

		/// <summary>
		/// Создание соответствующей типу камере структуры.
		/// </summary>
		/// <param name="info">Информация о камере</param>
		/// <param name="pd">Параметры камеры</param>
		/// <returns>Класс соответсвующий типу камеры указанному в info.CameraType</returns>
		public static CamBase MakeCamera(CameraInfo info, ParametersData pd)
		{
			// Must stay in step with InitParams: a type listed in one switch but not the other
			// throws at run time.
			switch (info.CameraType)
			{
				case CameraType.A495:
					return new A495(info, pd);
				case CameraType.SX130:
					return new SX130(info, pd); 
				case CameraType.A800:
					return new A800(info, pd);
				case CameraType.SX150:
					return new SX150(info, pd); 
				case CameraType.A2200:
					return new A2200(info, pd);
				case CameraType.SX40:
					return new SX40(info, pd); 
				case CameraType.A810:
					return new A810(info, pd);
				case CameraType.A4000:
					return new A4000(info, pd);
				case CameraType.SX160:
					return new SX160(info, pd); 
				case CameraType.SX500:
					return new SX500(info, pd);
				case CameraType.A1400:
					return new A1400(info, pd);
				case CameraType.SX170:
					return new SX170(info, pd); 
				case CameraType.SX510:
					return new SX510(info, pd);
				case CameraType.G15:
					return new G15(info, pd);
				case CameraType.IXUS145:
					return new IXUS145(info, pd);
				case CameraType.SX400:
					return new SX400(info, pd);
				case CameraType.SX520:
					return new SX520(info, pd);
				case CameraType.IXUS160:
					return new IXUS160(info, pd);
				case CameraType.SX410:
					return new SX410(info, pd);
				case CameraType.IXUS170:
					return new IXUS170(info, pd);
				case CameraType.SX420:
					return new SX420(info, pd);
				case CameraType.IXUS175:
					return new IXUS175(info, pd);
                case CameraType.IXUS180:
                    return new IXUS180(info, pd);
		        case CameraType.IXUS185:
                    return new IXUS185(info, pd);
                case CameraType.IXUS190:
		            return new IXUS190(info, pd);
		        case CameraType.SX430:
		            return new SX430(info,pd);
		        default:
					throw new CamException("Unknown camera type");
			}
		}

		/// <summary>
		/// Создание набора параметров соответствующих конкретной модели камеры.
		/// </summary>
		/// <param name="camType">Тип камеры</param>
		/// <returns>Набор параметров ParametersData</returns>
		public static ParametersData InitParams(CameraType camType)
		{
			// Must list the same camera types as MakeCamera.
			switch (camType)
			{
				case CameraType.A495:
					return A495.InitLocParams();
				case CameraType.SX130:
					return SX130.InitLocParams(); 
				case CameraType.A800:
					return A800.InitLocParams();
				case CameraType.SX150:
					return SX150.InitLocParams(); 
				case CameraType.A2200:
					return A2200.InitLocParams();
				case CameraType.SX40:
					return SX40.InitLocParams(); 
				case CameraType.A810:
					return A810.InitLocParams();
				case CameraType.A4000:
					return A4000.InitLocParams();
				case CameraType.SX160:
					return SX160.InitLocParams(); 
				case CameraType.SX500:
					return SX500.InitLocParams();
				case CameraType.A1400:
					return A1400.InitLocParams();
				case CameraType.SX170:
					return SX170.InitLocParams(); 
				case CameraType.SX510:
					return SX510.InitLocParams();
				case CameraType.G15:
					return G15.InitLocParams();
				case CameraType.IXUS145:
					return IXUS145.InitLocParams();
				case CameraType.SX400:
					return SX400.InitLocParams();
				case CameraType.SX520:
					return SX520.InitLocParams();
				case CameraType.IXUS160:
					return IXUS160.InitLocParams();
				case CameraType.SX410:
					return SX410.InitLocParams();
				case CameraType.IXUS170:
					return IXUS170.InitLocParams();
				case CameraType.SX420:
					return SX420.InitLocParams();
				case CameraType.IXUS175:
					return IXUS175.InitLocParams();
                case CameraType.IXUS180:
                    return IXUS180.InitLocParams();
		        case CameraType.IXUS185:
                    return IXUS185.InitLocParams();
		        case CameraType.IXUS190:
		            return IXUS190.InitLocParams();
		        case CameraType.SX430:
		            return SX430.InitLocParams();
		        default:
					throw new CamException("Unknown camera type");
			}
		}

		/// <summary>
		/// Получение иденитификатора раздела на встроенной карте памяти
		/// </summary>
		/// <returns></returns>
		protected UInt32 GetStorageIds()
		{
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(5 * 4);
			IntPtr data = Marshal.AllocHGlobal(256);
			// sendData receives up to five response parameters (20 bytes); data receives the
			// storage ID array.
			int rc = PtpAction(1, (UInt16)PTPContainer.PTPOperationCode.GetStorageIDs, null, 0, null, 0, out resp, sendData, data, 256);
			Marshal.FreeHGlobal(sendData);
			int[] sids = new int[2];
			// Copied before the result check; on failure the values are discarded by the throw
			// below.
			Marshal.Copy(data, sids, 0, 2);
			Marshal.FreeHGlobal(data);

			if (rc == 0)
				throw new CamException(string.Format("getStorageIds failed: code - {0}", resp));

			// A PTP storage ID array starts with a 32-bit count, so sids[1] is the first storage
			// ID; further storages are ignored.
			return (UInt32)sids[1];
		}

		/// <summary>
		/// Получение идентификаторов объектов на камере
		/// </summary>
		/// <returns>Массив идентификаторов</returns>
		protected UInt32[] GetObjectHandles()
		{
			Log.Debug("GetObjectHandles");
			UInt16 resp;
			// Format 0 and association 0 ask for every object in the storage without filtering.
			UInt32[] parms = new UInt32[] { GetStorageIds(), 0, 0 };
			IntPtr sendData = Marshal.AllocHGlobal(5 * 4);
			// 40 * 512 = 20480 bytes, exactly the 5 * 1024 ints copied below.
			IntPtr data = Marshal.AllocHGlobal(40 * 512);
			int rc = PtpAction(1, (UInt16)PTPContainer.PTPOperationCode.GetObjectHandles, parms, (uint)parms.Length, null, 0, out resp, sendData, data, 40 * 512);
			Log.Debug("GetObjectHandles: after transaction");
			Marshal.FreeHGlobal(sendData);

			int[] handleArray = new int[5 * 1024];
			Marshal.Copy(data, handleArray, 0, 5 * 1024);
			Marshal.FreeHGlobal(data);

			if (rc == 0)
				throw new CamException(string.Format("getObjectHandles failed: code - {0}", resp));

			// Slot 0 holds the count, so at most 5119 handles fit after it; a count of 5120 or
			// more cannot be read from this buffer.
			if (handleArray[0] >= 5 * 1024)
				throw new CamException(string.Format("getObjectHandles failed: to many objects"));

			UInt32[] handles = new UInt32[handleArray[0]];
			for (int i = 0; i < handleArray[0]; i++)
				handles[i] = (UInt32)handleArray[i + 1];

			return handles;
		}

		/// <summary>
		/// Декодирование строки
		/// </summary>
		/// <param name="data">Запись данных, содержащая строку</param>
		/// <param name="offset">Смещение в записи данных</param>
		/// <param name="len">OUT: длина строки</param>
		/// <returns>Декодированная строка</returns>
		protected string DecodeString(IntPtr data, int offset, out int len)
		{
			// A PTP string is one byte holding the character count (terminating null included)
			// followed by 2-byte characters.
			len = Marshal.ReadByte(data, offset);
			if (len > 255)
				len = 255;

			byte[] ba = new byte[len + 1];
			ba[len] = (Byte)0;
			for (int i = 0; i < len; i++)
				ba[i] = Marshal.ReadByte(data, offset + 1 + i * 2);

			// Trim removes the null that the PTP count includes.
			return Encoding.ASCII.GetString(ba).Trim('\0');
		}

		/// <summary>
		/// Данные о файле на камере
		/// </summary>
		protected struct FileInfo
		{
			public UInt32 handle;
			public string fileName;
			public int fileSize;
			public string captureDate;
		}
		/// <summary>
		/// Получение информации о файле
		/// </summary>
		/// <param name="objHandle">Идентификатор объекта</param>
		/// <returns>Информация о файле</returns>
		protected FileInfo GetObjectInfo(UInt32 objHandle)
		{
			Log.Debug("GetObjectInfo");
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(5 * 4);
			IntPtr data = Marshal.AllocHGlobal(512 * 1024);
			UInt32[] parms = new UInt32[] { objHandle };
			int rc = PtpAction(1, (UInt16)PTPContainer.PTPOperationCode.GetObjectInfo, parms, (uint)parms.Length, null, 0, out resp, sendData, data, 512 * 1024);

			Marshal.FreeHGlobal(sendData);
			if (rc == 0)
			{
				Marshal.FreeHGlobal(data);
				throw new CamException(string.Format("getObjectInfo failed: code - {0}", resp));
			}

			// In the PTP ObjectInfo dataset the compressed object size sits at offset 8, after the
			// storage ID, format and protection status.
			int fileSize = Marshal.ReadInt32(data, 2 * 4);
			int len;
			// The file name starts at offset 52 in ObjectInfo.
			string fileName = DecodeString(data, 13 * 4, out len);
			// The capture date string follows the name: one count byte plus len 2-byte characters.
			// For "IMG_0001.JPG" (12 characters + null, len 13) it starts at 52 + 1 + 26 = 79.
			string dateCapured = DecodeString(data, 13 * 4 + len * 2 + 1, out len);

			Marshal.FreeHGlobal(data);

			FileInfo fi;
			fi.handle = objHandle;
			fi.fileName = fileName;
			fi.fileSize = fileSize;
			fi.captureDate = dateCapured;

			return fi;
		}

		/// <summary>
		/// Получение списка файлов
		/// </summary>
		/// <returns>Массив данных о файлах</returns>
		protected FileInfo[] GetFilesList()
		{
			Log.Debug("GetFilesList");
			UInt32[] handles = GetObjectHandles();
			
			List<FileInfo> lFi = new List<FileInfo>();

			foreach (UInt32 handle in handles)
			{
				FileInfo fi = GetObjectInfo(handle);
				// Only JPEG files are listed; the extension check ignores case.
				if (fi.fileName.EndsWith(".jpg", true, Thread.CurrentThread.CurrentCulture))
					lFi.Add(fi);
			}

			return lFi.ToArray();
		}

		/// <summary>
		/// Загрузка файла обходя процедуру проталкивания checksum
		/// </summary>
		/// <param name="outputFileName"></param>
		protected void DownloadAndRemoveLatestFileEscape(string outputFileName)
		{
			Log.Info(@"Download and remove latest file with escape");
			// Set by shoot(), so this must run only after a shoot has found its new file.
			var fi = latestShootedFile;
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(5 * 4);
			int buflen = fi.fileSize;
			// The buffer is sized from the ObjectInfo size, so a download larger than that is cut
			// off at buflen.
			IntPtr data = Marshal.AllocHGlobal(buflen);
			UInt32[] parms = new UInt32[] { fi.handle };
			Log.Debug("downloadAndRemoveLatestFile: Download action");
			int rc = PtpAction(1, (UInt16)PTPContainer.PTPOperationCode.GetObject, parms, (uint)parms.Length, null, 0, out resp, sendData, data, (UInt32)buflen);

			Marshal.FreeHGlobal(sendData);
			if (rc == 0)
			{
				Marshal.FreeHGlobal(data);
				throw new CamException(string.Format("downloadAndRemoveLatestFile failed: code - {0}", resp));
			}

			byte[] bytes = new byte[fi.fileSize];
			Marshal.Copy(data, bytes, 0, fi.fileSize);
			Marshal.FreeHGlobal(data);

			// write file to output path
			using (var writer = new BinaryWriter(File.Open(outputFileName, FileMode.Create)))
			{
				writer.Write(bytes);
			}

			// remove file from device
			removeFile(fi.handle);
		}

		/// <summary>
		/// Открытие сессии PTP протокола
		/// </summary>
		public void OpenSession()
		{
			// Always uses session ID 1.
			ptpDeviceLU.opensession(1);
		}
		
		/// <summary>
		/// Удаление фотографий
		/// </summary>
		public void clearFiles()
		{
			ClearFilesEscape();
		}

		/// <summary>
		/// Удаление фотографий
		/// </summary>
		protected void ClearFilesEscape()
		{
			var files = GetFilesList();
			// "D4" pads to four digits, giving img_0001.jpg … img_0010.jpg. These are never
			// deleted; getCamLogLU reads img_0002.jpg.
			HashSet<string> specialFiles = new HashSet<string>(
				Enumerable.Range(1, 10)
				.Select(a => "img_" + a.ToString("D4") + ".jpg"));
			// Names are lower-cased before the lookup, so the check ignores case.
			foreach (FileInfo fi in files.Where(a => !specialFiles.Contains(a.fileName.ToLower())))
				removeFile(fi.handle);
		}

		/// <summary>
		/// Удаление файла
		/// </summary>
		/// <param name="handle">Идентификатор файла для удаления</param>
		private void removeFile(UInt32 handle)
		{
			Log.Debug("removeFile");
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(5 * 4);
			// The second DeleteObject parameter is the object format, left as 0.
			UInt32[] parms = new UInt32[] { handle, 0 };
			int rc = PtpAction(2, (UInt16)PTPContainer.PTPOperationCode.DeleteObject, parms, (uint)parms.Length, null, 0, out resp, sendData, IntPtr.Zero, 0);

			Marshal.FreeHGlobal(sendData);
			if (rc == 0)
			{
				throw new CamException(string.Format("removeFile failed: code - {0}", resp));
			}
		}

		/// <summary>
		/// Делает снимок и находит новый файл, появившийся на камере.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<DateTime> shoot()
		{
			// Cleared before the command so an event left from an earlier shoot cannot end the
			// wait early.
			isShootFinished = false;
			Log.Debug(@"shoot: GetFilesList");
			// The list taken before shooting is what lets the new file be found by difference
			// afterwards.
			var preShootFiles = GetFilesList();
			int[] pars;
			psmNoDataCommand(PSmCmd.PTP_PSM_Shoot, out pars);

			while (true)
			{
				loadEvents();
				if (isShootFinished)
				{
					bool newFileFound = false;
					//retry for find new file
					for (int i = 0; i < 4; i++)
					{
						// Except uses the struct's field-by-field equality, so an existing file
						// whose info changed also counts as new.
						var newFiles = GetFilesList().Except(preShootFiles);
						if (newFiles.Count() == 0)
						{
							Log.Error(string.Format(@"New file search retry: {0}", i));
							yield return DateTime.Now + new TimeSpan(0, 0, 0, 0, 500);
						}
						else
						{
							// If several files are new, the first in camera listing order is
							// taken.
							latestShootedFile = newFiles.First();
							newFileFound = true;
							break;
						}
					}
					if (newFileFound)
						break;
					else
						throw new CamException("shoot failed: new file not found");
				}
				// Polls every 100 ms until the shoot-finished event arrives; this wait has no
				// cycle limit.
				yield return DateTime.Now + new TimeSpan(0, 0, 0, 0, 100);
			}
		}

		/// <summary>
		/// Последний файл, созданный камерой
		/// </summary>
		private FileInfo latestShootedFile;

		/// <summary>
		/// Производит снимак и выгружает отснятый кадр на ПК
		/// </summary>
		/// <param name="imgDirPath">Путь к папке для сохрания снимка</param>
		/// <param name="setFileName">
		/// Захватывание полного пути к созданному файлу на ПК.
		/// Этот метод будет вызван отдельным потоком
		/// </param>
		/// <returns></returns>
		public virtual IEnumerable<DateTime> shootAllActions(string imgDirPath, Action<string> setFileName)
		{
			// This is an iterator, so nothing runs until it is enumerated, for example by
			// runContFunc.
			Log.Debug("Shoot start...");
			foreach (DateTime time in shoot())
				yield return time;
			Log.Debug("Shoot on camera complite. Begin download...");
			// The saved file name is a GUID with no extension.
			var picPath = Path.Combine(imgDirPath, Guid.NewGuid().ToString());
			DownloadAndRemoveLatestFileEscape(picPath);
			Log.Debug(picPath);
			setFileName(picPath);
		}

		/// <summary>
		/// Установка зума по указанной позиции
		/// </summary>
		/// <param name="pos">Позиция зума</param>
		/// <returns></returns>
		public virtual IEnumerable<DateTime> setZoom(uint pos)
		{
			// Cleared before sending the command so an earlier zoom event cannot end this wait.
			isZoomFinished = false;
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(5 * 4);
			UInt32[] parms = new UInt32[] { 132, pos };
			int rc = PtpAction(2, (UInt16)PSmPTPContainer.PTPOperationCode.PSmCommand, parms, (uint)parms.Length, null, 0, out resp, sendData, IntPtr.Zero, 0);

			Marshal.FreeHGlobal(sendData);
			if (rc == 0)
			{
				throw new CamException(string.Format("setZoom failed: code - {0}", resp));
			}

			// zoomTimeout cycles of 100 ms each; the default of 100 allows about 10 seconds.
			int i = 0;
			while (i < zoomTimeout)
			{
				loadEvents();
				if (isZoomFinished)
					break;

				yield return DateTime.Now + new TimeSpan(0, 0, 0, 0, 100);
				++i;
			}

			// i reaches zoomTimeout only when the loop ran out without seeing the event.
			if (i == zoomTimeout)
				throw new CamException("setZoom timeout");
		}

		/// <summary>
		/// Меняет зум, используя ZoomCamera из ParametersData, в своем потоке.
		/// </summary>
		public IEnumerable<DateTime> setZoomFromParam()
		{
			uint zoom_pos = (uint)Parameters.Zoom_Camera;
			foreach (DateTime time in setZoom(zoom_pos))
				yield return time;
		}

		/// <summary>
		/// Устанавливает один указанный параметр, так, чтобы он отобразился и на камере.
		/// </summary>
		/// <param name="id">PropertyId параметра</param>
		public virtual void setParam(ParametersData.ParametersId id)
		{
			// Flash power spans two properties, so it does not use the single-property command
			// below.
			if (id == ParametersData.ParametersId.FlashPower_id)
			{
				SetFlashPower();
				return;
			}

			UInt32 propId = 0;
			int resVal = 0;

			switch (id)
			{
				case ParametersData.ParametersId.FlashMode_id:
					propId = 0x8f;
					resVal = Parameters.FlashMode_Camera;
					break;
				case ParametersData.ParametersId.FocusingZone_id:
					propId = 6;
					resVal = Parameters.FocusingZone_Camera;
					break;
				case ParametersData.ParametersId.ImageQuality_id:
					propId = 0x39;
					resVal = Parameters.ImageQuality_Camera;
					break;
				case ParametersData.ParametersId.ISOSpeed_id:
					propId = 0x95;
					resVal = Parameters.ISOSpeed_Camera;
					break;
				case ParametersData.ParametersId.MeteringType_id:
					propId = 0x9b;
					resVal = Parameters.MeteringType_Camera;
					break;
				case ParametersData.ParametersId.Resolution_id:
					propId = 0xdc;
					resVal = Parameters.Resolution_Camera;
					break;
				case ParametersData.ParametersId.WhiteBalance_id:
					propId = 0x10e;
					resVal = Parameters.WhiteBalance_Camera;
					break;
				case ParametersData.ParametersId.Zoom_id:
					// Blocks until the zoom finishes or times out, and sends no property command.
					runContFunc(setZoomFromParam());
					return;
				case ParametersData.ParametersId.RedEyeComp_id:
					propId = 0xda;
					resVal = Parameters.RedEyeCorr_Camera;
					break;
				case ParametersData.ParametersId.RedEyeLamp_id:
					propId = 0xd7;
					resVal = Parameters.RedEyeLamp_Camera;
					break;
			}

			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(5 * 4);
			UInt32[] parms = new UInt32[] { 0x82, propId, (UInt32)resVal };
			int rc = PtpAction(2, (UInt16)PSmPTPContainer.PTPOperationCode.PSmCommand, parms, (uint)parms.Length, null, 0, out resp, sendData, IntPtr.Zero, 0);

			Marshal.FreeHGlobal(sendData);
			if (rc == 0)
			{
				throw new CamException(string.Format("setParam failed: code - {0}", resp));
			}
		}

		/// <summary>
		/// Загружает список параметров камеры.
		/// </summary>
		public virtual void loadParams()
		{
			Parameters.FlashMode_Camera = readProperty(0x8f);
			Parameters.FocusingZone_Camera = readProperty(6);
			Parameters.ImageQuality_Camera = readProperty(0x39);
			Parameters.ISOSpeed_Camera = readProperty(0x95);
			Parameters.MeteringType_Camera = readProperty(0x9b);
			Parameters.Resolution_Camera = readProperty(0xdc);
			Parameters.WhiteBalance_Camera = readProperty(0x10e);
			Parameters.RedEyeCorr_Camera = readProperty(0xda);
			Parameters.RedEyeLamp_Camera = readProperty(0xd7);
			Parameters.Zoom_Camera = getZoom();
			Parameters.BatteryLevel_Camera = LoadBatteryLevel();
			Parameters.FlashPower_Camera = LoadFlashPower();
		}

		/// <summary>
		/// Set before the query, so a failing query is tried only once per instance.
		/// </summary>
		private bool CameraFlagsLoaded = false;

		/// <summary>
		/// Загружает дополнительные флаги камеры
		/// </summary>
		protected void LoadCameraFlags()
		{
			if (CameraFlagsLoaded)
				return;

			CameraFlagsLoaded = true;

			try
			{
				var flags = psmGet(PSmCmd.PTP_PSM_GetCamProperty);
				// Bit 0x2 of the returned flags marks manual focus support; other bits are not
				// used.
				if ((flags & 0x2) != 0)
				{
					Parameters.SupportManualFocus = true;
				}
			}
			catch(Exception)
			{
				//Ничего страшного если команда окажется неподдерживаемой
			}
		}

		/// <summary>
		/// Загружает уровень зарядки батарейки.
		/// </summary>
		/// <returns></returns>
		protected virtual ParametersData.BatteryLevel LoadBatteryLevel()
		{
			if (supportVBat)
			{
				try
				{
					int[] ints = psmGetMany(PSmCmd.PTP_PSM_GetVBat, 3);

					var raw_bat = ints[0];
					var max_bat = ints[1];
					var min_bat = ints[2];

					// A raw value above the reported maximum returns DC and is not used for the
					// low-battery check or the average. prevBatLevel -2 marks this so it is logged
					// only once per change.
					if (raw_bat > max_bat)
					{
						if (prevBatLevel != -2)
						{
							Log.DebugFormat("Battery level: {0}", ParametersData.BatteryLevel.DC);
							prevBatLevel = -2;
						}
						return ParametersData.BatteryLevel.DC;
					}

					double diff = max_bat - min_bat;
					// Worked example with min 3000 and max 4000: diff 1000, border 3200, step 250.
					double borderBat = BatteryZeroLevel * diff + min_bat;
					// The threshold uses the raw reading, not the average, so one low sample
					// throws, and it throws before the average is updated.
					if (raw_bat < borderBat)
						throw new LowBatteryLevelException();

					if (batteryLevel == null)
						batteryLevel = new EMA(batteryLevelEMALen, raw_bat);
					else
						batteryLevel.add(raw_bat);

					double step = diff / 4.0;
					int vval = 0;
					// With the example numbers, an average of 3300 gives 0, 3500 gives 1, and 4000
					// passes 3450, 3700 and 3950, giving 3.
					for (double bat = borderBat + step; bat < batteryLevel.Val; bat += step, ++vval) ;

					// Logs only when the level changes.
					if (prevBatLevel != vval)
					{
						Log.DebugFormat("Battery level: {0} {1}", vval, (ParametersData.BatteryLevel)vval);
						prevBatLevel = vval;
					}
					return (ParametersData.BatteryLevel)vval;
				}
				catch (LowBatteryLevelException)
				{
					// Rethrown so it does not fall into the catch-all below and disable VBat.
					throw;
				}
				catch
				{
					// Any other failure is treated as no VBat support for the rest of this
					// instance's life.
					supportVBat = false;
				}
			}
			return ParametersData.BatteryLevel.Unknown;
		}
		#region FlashPower

		/// <summary>
		/// Models with different property numbers override this; both the load and set paths use
		/// it.
		/// </summary>
		protected virtual void GetFlashPowerPropNums(out UInt32 flashAdjustMode, out UInt32 flashManualOutput)
		{
			flashAdjustMode = 0x79;
			flashManualOutput = 0x8d;
		}

		/// <summary>
		/// Adjust mode 0 maps to 0 (automatic). Otherwise manual output 0, 1 or 2 maps to 1, 2 or
		/// 3, and any other output value throws CamException.
		/// </summary>
		protected virtual int LoadFlashPower()
		{
			UInt32 flashAdjustMode = 0;
			UInt32 flashManualOutput = 0;
			GetFlashPowerPropNums(out flashAdjustMode, out flashManualOutput);

			int unknown;
			if (readProperty(flashAdjustMode) == 0)
				return 0;
			switch (unknown = readProperty(flashManualOutput))
			{
				case 0:
					return 1;

				case 1:
					return 2;

				case 2:
					return 3;
			}

			throw new CamException(String.Format("Unknown flashManualOutput value: {0}", unknown));
		}

		protected void SetFlashPower()
		{
			UInt32 flashAdjustMode = 0;
			UInt32 flashManualOutput = 0;
			GetFlashPowerPropNums(out flashAdjustMode, out flashManualOutput);
			var setProp =
				new Action<UInt32, UInt32>(
					(param_id, val) =>
						{
							UInt16 resp;
							IntPtr sendData = Marshal.AllocHGlobal(5 * 4);
							UInt32[] parms = new UInt32[] { 0x82, param_id, val };
							int rc =
								PtpAction(2, (UInt16)PSmPTPContainer.PTPOperationCode.PSmCommand, parms,
								                  (uint)parms.Length, null, 0, out resp, sendData, IntPtr.Zero, 0);

							Marshal.FreeHGlobal(sendData);
							if (rc == 0)
							{
								throw new CamException(string.Format("SetFlashPower {0} failed: code - {1}", param_id, resp));
							}
						});
			var setManual = new Action<UInt32>(
				v =>
					{
						// Manual adjust mode is set before the output level.
						setProp(flashAdjustMode, 1);
						setProp(flashManualOutput, v);
					});

			// Values outside 0 to 3 send nothing.
			switch (Parameters.FlashPower_Camera)
			{
				case 0:
					setProp(flashAdjustMode, 0);
					break;
				case 1:
					setManual(0);
					break;
				case 2:
					setManual(1);
					break;
				case 3:
					setManual(2);
					break;
			}
		}
		#endregion FlashPower
		/// <summary>
		/// Минимальное значение уровня зарядки при котором камера выдает какие то значения напряжения. 
		/// Это значение за вычитом минимума и отнесенное к размаху значений названо дробью. Здесь мы
		/// интепретируем эту дробь. Если она больше данного значения уровень зарядки считается 
		/// положительным, так же если значение батарейки ниже минимума. В противном случае LowBatteryLevelException
		/// </summary>
		protected virtual double BatteryZeroLevel { get { return 0.2; } }

		/// <summary>
		/// Waits until camera enters rec mode
		/// </summary>
		public virtual void waitForRec()
		{
			// Polls every 100 ms until the mode reads 1; this wait has no limit.
			while (psmGet(PSmCmd.PTP_PSM_GetMode) != 1)
			{
				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Загружает версии ПСМ и прошивки камеры.
		/// </summary>
		public void loadCameraVersionsInfo()
		{
			CamPSmVersion = loadStringCmd(PSmCmd.PTP_PSM_GetPSmVersion);
			CamFirmwareVersion = loadStringCmd(PSmCmd.PTP_PSM_GetCamVersion);
		}

		/// <summary>
		/// Делает PTP транзакцию для получения строки в качестве ответной data.
		/// </summary>
		/// <param name="cmd">Команда ПСМ</param>
		/// <returns>
		/// Строка, которую вернул ПСМ для данной команды.
		/// </returns>
		protected string loadStringCmd(PSmCmd cmd)
		{
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(5 * 4);
			int allocLen = 1024;
			IntPtr data = Marshal.AllocHGlobal(allocLen);

			UInt32[] parms = new UInt32[] { (UInt32)cmd };
			int rc = PtpAction(1, (UInt16)PSmPTPContainer.PTPOperationCode.PSmCommand, parms, (uint)parms.Length, null,
																				 0, out resp, sendData, data, (UInt32)allocLen);
			Marshal.FreeHGlobal(sendData);
			// Reads up to the first null byte; it is read before the result check and discarded if
			// the call failed.
			string res = Marshal.PtrToStringAnsi(data);
			Marshal.FreeHGlobal(data);

			if (rc == 0)
				throw new CamException(string.Format("loadStringCmd failed: code - {0}", resp));

			return res;
		}

		/// <summary>
		/// Узнает текущее значение зума камеры.
		/// </summary>
		public int getZoom()
		{
			int res = psmGet(PSmCmd.PTP_PSM_GetZoom);
			// Only the upper bound is clamped to RealMaxZoom.
			if (res > Parameters.RealMaxZoom)
				res = Parameters.RealMaxZoom;
			return res;
		}

		/// <summary>
		/// Делает запрос PSM_GETVALUE нужной команды.
		/// </summary>
		/// <param name="cmd">Команда ПСМ</param>
		/// <returns>Значение, которое вернул ПСМ</returns>
		private int psmGet(PSmCmd cmd)
		{
			return psmGetMany(cmd, 1)[0];
		}

		/// <summary>
		/// Делает запрос PSM_GETVALUE нужной команды для запроса сразу несколких значений.
		/// </summary>
		/// <param name="cmd">Команда ПСМ</param>
		/// <returns>Значения, которые вернул ПСМ</returns>
		private int[] psmGetMany(PSmCmd cmd, int count)
		{
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(20);
			int answLen = 256;
			IntPtr data = Marshal.AllocHGlobal(answLen);
			UInt32[] parms = new UInt32[] { (UInt32)cmd };
			int rc = PtpAction(1, PSmPTPContainer.PTP_OC_PSMGetValue, parms, (uint)parms.Length, null, 0, out resp,
				sendData, data, (UInt32)answLen);

			Marshal.FreeHGlobal(sendData);
			int[] res = new int[count];
			// At most 64 values fit in the 256-byte answer buffer.
			Marshal.Copy(data, res, 0, count);
			Marshal.FreeHGlobal(data);

			if (rc == 0)
				throw new CamException(string.Format("psmGetMany ({1}) failed: code - {0}", resp, cmd));

			return res;
		}

		/// <summary>
		/// Получает последние события с камеры.
		/// isShootFinished, isZoomFinished и isShootPressed устанавливаются в соответствии с результатами.
		/// </summary>
		protected void loadEvents()
		{
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(20);
			int answLen = 256;
			IntPtr data = Marshal.AllocHGlobal(answLen);

			UInt32[] parms = new UInt32[] { (UInt32)PSmCmd.PTP_PSM_GetEventNumberDataSimple };
			int rc = PtpAction(1, PSmPTPContainer.PTP_OC_PSMGetValue, parms, (uint)parms.Length, null, 0, out resp,
																				 sendData, data, (UInt32)answLen);

			Marshal.FreeHGlobal(sendData);
			int[] res = new int[2];
			Marshal.Copy(data, res, 0, 2);
			Marshal.FreeHGlobal(data);

			if (rc == 0)
				throw new CamException(string.Format("loadEvents failed: code - {0}", resp));

			// The event word uses bit 2 for shoot finished, bit 8 for zoom finished and bit 16 for
			// "button mask present in res[1]". The flags are only ever set here; shoot, setZoom
			// and IsShootPressed clear them.
			if ((res[0] & 2) > 0)
				isShootFinished = true;

			if ((res[0] & 8) > 0)
				isZoomFinished = true;

			if ((res[0] & 16) > 0)
			{
				if ((res[1] & 1) > 0)
					Log.Info("Camera button: LEFT");
				if ((res[1] & 2) > 0)
					Log.Info("Camera button: RIGHT");
				if ((res[1] & 4) > 0)
					Log.Info("Camera button: UP");
				if ((res[1] & 8) > 0)
					Log.Info("Camera button: DOWN");
				if ((res[1] & 16) > 0)
					Log.Info("Camera button: SHOOT_HALF");
				if ((res[1] & 32) > 0)
				{
					Log.Info("Camera button: SHOOT_FULL");
					isShootPressed = true;
				}
				if ((res[1] & 64) > 0)
					Log.Info("Camera button: ZOOM_IN");
				if ((res[1] & 128) > 0)
					Log.Info("Camera button: ZOOM_OUT");
				if ((res[1] & 256) > 0)
					Log.Info("Camera button: SET");
				if ((res[1] & 512) > 0)
					Log.Info("Camera button: VIDEO");
				if ((res[1] & 1024) > 0)
					Log.Info("Camera button: MENU");
			}
		}

		/// <summary>
		/// Возвращает, была ли нажата кнопка съемки на камере, и сбрасывает этот признак.
		/// </summary>
		public bool IsShootPressed()
		{
			// Reading clears the flag, so each button press is reported once.
			bool isShootPressed_copy = isShootPressed;
			isShootPressed = false;
			return isShootPressed_copy;
		}

		public void updateAeAf()
		{
			int[] pars;
			psmNoDataCommand(PSmCmd.PTP_PSM_UpdateAEAF, out pars);
		}

		/// <summary>
		/// Обновляет некоторые параметры камеры.
		/// </summary>
		public virtual void updateParams()
		{
			// Events read here can set the shoot and zoom flags outside shoot or setZoom; those
			// methods clear the flags at their start.
			loadEvents();

			Parameters.Zoom_Camera = getZoom();
			Parameters.BatteryLevel_Camera = LoadBatteryLevel();
		}

		/// <summary>
		/// Отправляет команду в ПСМ, которая не требует параметров и не возвращает данных. 
		/// </summary>
		/// <param name="cmd">Команда ПСМ</param>
		/// <param name="pars">OUT: до 5 параметров, орпеделенных ПСМ</param>
		protected void psmNoDataCommand(PSmCmd cmd, out int[] pars)
		{
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(20);
			UInt32[] parms = new UInt32[] { (UInt32)cmd };
			int rc = PtpAction(2, (UInt16)PSmPTPContainer.PTPOperationCode.PSmCommand, parms, (uint)parms.Length, null, 0, out resp, sendData, IntPtr.Zero, 0);

			// The five values are the response parameters written into the 20-byte sendData
			// buffer.
			pars = new int[5];
			Marshal.Copy(sendData, pars, 0, 5);

			Marshal.FreeHGlobal(sendData);

			if (rc == 0)
				throw new CamException(string.Format("psmNoDataCommand action failed: cmd - {0}, code - {1}", cmd, resp));
		}

		/// <summary>
		/// Читает свойство propId
		/// </summary>
		/// <param name="propId">Идентификатор собственного свойства камеры Canon</param>
		/// <returns>Значение свойства по идентификатору</returns>
		public int readProperty(UInt32 propId)
		{
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(20);
			int answLen = 256;
			IntPtr data = Marshal.AllocHGlobal(answLen);
			UInt32[] parms = new UInt32[] { (UInt32)PSmCmd.PTP_PSM_GetPropertyNumberData, propId, 1 };
			int rc = PtpAction(1, PSmPTPContainer.PTP_OC_PSMGetValue, parms, (uint)parms.Length, null, 0, out resp, sendData, data, (UInt32)answLen);

			Marshal.FreeHGlobal(sendData);
			int[] res = new int[1];
			Marshal.Copy(data, res, 0, 1);
			Marshal.FreeHGlobal(data);

			if (rc == 0)
				throw new CamException(string.Format("readProperty failed: propId - {0}, code - {1}", propId, resp));

			return res[0];
		}

		/// <summary>
		/// Читает свойство propId
		/// </summary>
		/// <param name="propId">Идентификатор PTP свойства камеры Canon</param>
		/// <returns>Значение свойства по идентификатору</returns>
		public int readPTPProperty(UInt32 propId)
		{
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(20);
			int answLen = 256;
			IntPtr data = Marshal.AllocHGlobal(answLen);
			UInt32[] parms = new UInt32[] { propId };
			int rc = PtpAction(1, (UInt16)PTPContainer.PTPOperationCode.GetDevicePropValue, parms, (uint)parms.Length, null, 0, out resp, sendData, data, (UInt32)answLen);

			Marshal.FreeHGlobal(sendData);
			int[] res = new int[1];
			Marshal.Copy(data, res, 0, 1);
			Marshal.FreeHGlobal(data);

			if (rc == 0)
				throw new CamException(string.Format("readPTPProperty failed: propId - {0}, code - {1}", propId, resp));

			return res[0];
		}

		/// <summary>
		/// Each yielded time is the earliest moment to resume the iterator. The wait runs in 50 ms
		/// slices, so it can overshoot by up to about 50 ms. Exceptions from the iterator reach the
		/// caller.
		/// </summary>
		public static void runContFunc(IEnumerable<DateTime> f)
		{
			foreach (DateTime t in f)
				while (DateTime.Now < t)
					Thread.Sleep(50);
		}

		/// <summary>
		/// Включает cлужебный режим ПСМ Отладки клавиатуры и ЖК дисплея
		/// </summary>
		public void debugEnableKeyboard()
		{
			int[] pars;
			psmNoDataCommand(PSmCmd.PTP_PSM_EnableKbd, out pars);
			psmNoDataCommand(PSmCmd.PTP_PSM_EnableLCD, out pars);
		}

		/// <summary>
		/// Считывает содержимое камерного лога с камеры. Камера должна быть специальной,
		/// как будто для разработчиков.
		/// </summary>
		/// <returns>Строка, в которой содержится камерный лог.</returns>
		public string getCamLog()
		{
			return getCamLogLU();
		}
	    protected string getCamLogLU()
	    {
	        Log.Debug("getCamLogLU: PTP_PSM_GetCamLog");
	        int[] pars;
	        // The camera writes its log to a file named img_0002.jpg, which ClearFilesEscape never
	        // deletes.
	        psmNoDataCommand(PSmCmd.PTP_PSM_GetCamLog, out pars);

	        Log.Debug("getCamLogLU: GetObjectHandles");
	        UInt32[] handles = GetObjectHandles();

	        FileInfo fi = new FileInfo();
	        bool found = false;
	        foreach (UInt32 handle in handles)
	        {
	            FileInfo fiL = GetObjectInfo(handle);
	            // Only the first match is used.
	            if (fiL.fileName.EndsWith("img_0002.jpg", true, Thread.CurrentThread.CurrentCulture))
	            {
	                fi = fiL;
	                found = true;
	                break;
	            }
	        }

	        if (!found)
	        {
	            Log.Debug("getCamLogLU: file not found");
	            throw new CamException(string.Format("getCamLog failed"));
	        }

	        UInt16 resp;
	        IntPtr sendData = Marshal.AllocHGlobal(5 * 4);
	        int buflen = fi.fileSize;
	        IntPtr data = Marshal.AllocHGlobal(buflen);
	        UInt32[] parms = new UInt32[] { fi.handle };
	        Log.Debug("getCamLogLU: PTP_OC_GetObject");
	        int rc = PtpAction(1, (UInt16)PTPContainer.PTPOperationCode.GetObject, parms, (uint)parms.Length, null, 0, out resp, sendData,
	                           data, (UInt32)buflen);

	        Marshal.FreeHGlobal(sendData);

	        if (rc == 0)
	        {
	            Marshal.FreeHGlobal(data);
	            throw new CamException(string.Format("getCamLogWIA failed"));
	        }

	        byte[] bytes = new byte[fi.fileSize];
	        Marshal.Copy(data, bytes, 0, fi.fileSize);
	        Marshal.FreeHGlobal(data);

	        return Encoding.ASCII.GetString(bytes);
	    }

		/// <summary>
		/// Закрывает сессию с камерой.
		/// </summary>
		public void closeSession()
		{
			Log.Debug("close session");
			ptpDeviceLU.closesession();
		}
		
		/// <summary>
		///  Закрывает USB порты для обращения с камерой
		/// </summary>
		public void closeDevice()
		{
			Log.Debug("close device");

			try
			{
				usbDevice.Close();
			}
			catch
			{
				//если не вышло, не беда, ошибку можно проигнорировать
			}
		}

		/// <summary>
		/// Выполняет PTP транзакцию
		/// </summary>
		/// <see cref="PTP.PtpAction"/>
		protected int PtpAction(int actType, UInt16 opCode, UInt32[] parms, uint numParms, byte[] writeData, UInt32 writeDataLength,
			out UInt16 responseCode, IntPtr responseParams, IntPtr responseData, UInt32 responseDataLen)
		{
			return ptpDeviceLU.PtpAction(actType, opCode, parms, numParms, writeData, writeDataLength,
				out responseCode, responseParams, responseData, responseDataLen);
		}

		/// <summary>
		/// Проверяет, подключен ли текущий USB девайс LibUsb.
		/// </summary>
		/// <returns>True, если USB устройство подключено, иначе false</returns>
		public bool isAlive()
		{
			// Both the USB registry and the camera list must report the device.
			return usbDevice.UsbRegistryInfo.IsAlive && CameraList.IsCamConnected(cameraInfo.ID);
		}


		public void ApplyManualFocus()
		{
			int[] pars;
			psmNoDataCommand((Parameters.ManualFocus) ? PSmCmd.PTP_PSM_ManualFocus : PSmCmd.PTP_PSM_AutoFocus, out pars);
		}

		/// <summary>
		/// Загружает видонастройки камеры, показывабщие, какой формат видеопотока должна отдавать камера при LV.
		/// </summary>
		/// <returns></returns>
		protected VideoSettings getVideoSettings()
		{
			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(20);
			int answLen = 2048;
			IntPtr data = Marshal.AllocHGlobal(answLen);
			UInt32[] parms = new UInt32[] { (UInt32)PSmCmd.PTP_PSM_GetVideoSettings };
			int rc = PtpAction(1, PSmPTPContainer.PTP_OC_PSMGetValue, parms, (uint)parms.Length, null, 0, out resp,
												 sendData, data, (UInt32)answLen);
			Marshal.FreeHGlobal(sendData);

			VideoSettings res = (VideoSettings)Marshal.PtrToStructure(data, typeof(VideoSettings));
			Marshal.FreeHGlobal(data);

			if (rc == 0)
				throw new CamException(string.Format("getVideoSettings failed: code - {0}", resp));
			return res;
		}

		/// <summary>
		/// Загружает кадр LiveView (в YUV422 формате).
		/// </summary>
		/// <returns></returns>
		public byte[] getRawLivePreview()
		{
			// VideoSettings are cached for 3 seconds between fetches; the size is logged only when
			// it changes.
			if (videoSettings == null || (DateTime.Now - prevVideoSettingsUpdate) > TimeSpan.FromSeconds(3))
			{
				videoSettings = getVideoSettings();
				prevVideoSettingsUpdate = DateTime.Now;
				if ((videoSettings.live_image_width != prev_preview_width) ||
						(videoSettings.live_image_height != prev_preview_height))
				{
					prev_preview_width = videoSettings.live_image_width;
					prev_preview_height = videoSettings.live_image_height;
					Log.InfoFormat("VideoSettings: {0} {1}", prev_preview_width, prev_preview_height);
				}
			}

			UInt16 resp;
			IntPtr sendData = Marshal.AllocHGlobal(20);
			// 6 bytes carry 4 pixels, as convertRawLivePreview reads them. For example, 720 × 240
			// gives 259,200 bytes.
			UInt32 preview_size = videoSettings.live_image_width * videoSettings.live_image_height * 6 / 4; // YUV 4:2:2
			UInt32 answLen = preview_size + 256; // preview can be slightly larger than the calculated one
			IntPtr data = Marshal.AllocHGlobal((int)answLen);

			// The expected size is passed to the camera; the extra 256 bytes only give the buffer
			// room.
			UInt32[] parms = new UInt32[] { (UInt32)PSmCmd.PTP_PSM_GetLiveImage, 0, preview_size };
			int rc = PtpAction(1, PSmPTPContainer.PTP_OC_PSMGetValue, parms, (uint)parms.Length, null, 0, out resp,
												 sendData, data, answLen);
			Marshal.FreeHGlobal(sendData);

			byte[] res = new byte[preview_size];
			Marshal.Copy(data, res, 0, (int)preview_size);
			Marshal.FreeHGlobal(data);

			if (rc == 0)
				throw new CamException(string.Format("getRawLivePreview failed: code - {0}", resp));

			return res;
		}

		protected byte clip(int x)
		{
			if (x > 255)
				x = 255;
			if (x < 0)
				x = 0;
			return (byte)x;
		}

		/** 
		* Conversion coefficients are derived from: 
		* Jack, K. (2007). Video Demystified : A Handbook for the Digital Engineer, Detroit, MI, USA: Elsevier. 
		*/
		protected unsafe void yuvToRgb(uint y, int u, int v, byte* p)
		{
			// Fixed point with 12 fractional bits: the constants are coefficients × 4096
			// (7258/4096 ≈ 1.772, 5743/4096 ≈ 1.402), and 0x800 rounds to nearest before the
			// shift.
			int y16 = (int)y << 12;
			// Chroma is reinterpreted as a signed byte, so it is centred on 0, not 128.
			u = (sbyte)u;
			v = (sbyte)v;
			int C1 = 7258;
			int C2 = 1411;
			int C3 = 2925;
			int C4 = 5743;

			*p++ = clip(((y16 + u * C1) + 0x800) >> 12);
			*p++ = clip(((y16 - u * C2 - v * C3) + 0x800) >> 12);
			*p++ = clip(((y16 + v * C4) + 0x800) >> 12);
		}

		public virtual unsafe Bitmap convertRawLivePreview(byte[] screen_buffer, float pic_size_factor)
		{
			VideoSettings vs = videoSettings;
			// The bitmap uses live_image_width, while source rows are walked by
			// live_image_buffer_width.
			Bitmap bmp = new Bitmap((int)vs.live_image_width, (int)vs.live_image_height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			Rectangle lockRect = new Rectangle(0, 0, bmp.Width, bmp.Height);
			System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(lockRect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

			byte* dstPtr = (byte*)bmpData.Scan0.ToPointer();
			Int32 srcOffset = 0;

			for (int y = 0; y < vs.live_image_height; y++)
			{
				byte* dstPtrL = dstPtr + y * bmpData.Stride;
				// Each step turns 6 source bytes into 4 pixels: byte 0 is U, byte 2 is V, and
				// bytes 1, 3, 4 and 5 are the four Y values.
				for (long x = 0; x < vs.live_image_buffer_width; x += 4)
				{
					yuvToRgb(screen_buffer[srcOffset + 1], screen_buffer[srcOffset + 0], screen_buffer[srcOffset + 2], dstPtrL);
					dstPtrL += 3;
					yuvToRgb(screen_buffer[srcOffset + 3], screen_buffer[srcOffset + 0], screen_buffer[srcOffset + 2], dstPtrL);
					dstPtrL += 3;
					yuvToRgb(screen_buffer[srcOffset + 4], screen_buffer[srcOffset + 0], screen_buffer[srcOffset + 2], dstPtrL);
					dstPtrL += 3;
					yuvToRgb(screen_buffer[srcOffset + 5], screen_buffer[srcOffset + 0], screen_buffer[srcOffset + 2], dstPtrL);
					dstPtrL += 3;
					srcOffset += 6;
				}
			}

			bmp.UnlockBits(bmpData);

			//Изменяем размер найденного изображения
			int newWidth = (int)Math.Round(vs.bitmap_height * 1.33333333 * pic_size_factor);
			int newHeight = (int)(vs.bitmap_height * pic_size_factor);
			Bitmap rszBmp = new Bitmap(newWidth, newHeight, PixelFormat.Format24bppRgb);
			using (Graphics graphics = Graphics.FromImage(rszBmp))
				graphics.DrawImage(bmp, 0, 0, rszBmp.Width, rszBmp.Height);
			// Only the scaled copy is returned; the full-size bitmap is released here.
			bmp.Dispose();

			return rszBmp;
		}

		#endregion
	}
}
