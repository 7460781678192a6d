using Atom.IO.LapReportFiles;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using LapMonitor.IServices;
using LapMonitor.ModelMetier;
using LapMonitor.ModelMetier.Services;

namespace LapMonitor
{
	/// <summary>
	/// Registers the model in the MVP kernel: AppModel, its services under the interfaces that
	/// AppModel and the presenters resolve, the data managers AppModel holds, and the lap-report
	/// readers under the names AppModel asks for. The program's InitIoc and the tests run it.
	/// </summary>
	public static class ModelRegistrations
	{
		public static void Register(IKernel kernel)
		{
			// One model: the services reach it through Service<AppModel>.Mdl.
			kernel.Register(Component.For<AppModel>().LifestyleSingleton());

			kernel.Register(
				Component.For<IServiceConfig>().ImplementedBy<ServiceConfig>().LifestyleSingleton(),
				Component.For<IServiceProject>().ImplementedBy<ServiceProject>().LifestyleSingleton(),
				Component.For<IServiceSession>().ImplementedBy<ServiceSession>().LifestyleSingleton(),
				Component.For<IServiceAlarm>().ImplementedBy<ServiceAlarm>().LifestyleSingleton(),
				Component.For<IServiceExport>().ImplementedBy<ServiceExporCsv>().LifestyleSingleton(),
				Component.For<IServiceGraph>().ImplementedBy<ServiceGraph>().LifestyleSingleton(),
				Component.For<IServiceImport>().ImplementedBy<ServiceImport>().LifestyleSingleton(),
				Component.For<IServiceLapReportAnomalyDetection>().ImplementedBy<ServiceLapReportAnomalyDetection>().LifestyleSingleton());

			// The managers are the ones AppModel creates and holds.
			kernel.Register(
				Component.For<IProjectManager>().UsingFactoryMethod(k => k.Resolve<AppModel>().MngProject),
				Component.For<IManagerSession>().UsingFactoryMethod(k => k.Resolve<AppModel>().MngMainSession),
				Component.For<IManagerSecondarySessions>().UsingFactoryMethod(k => k.Resolve<AppModel>().MngSecondarySessions),
				Component.For<ILapFiltersManager>().UsingFactoryMethod(k => k.Resolve<AppModel>().MngLapFilters),
				Component.For<IManagerPrintPresets>().UsingFactoryMethod(k => k.Resolve<AppModel>().MngPrintPresets),
				Component.For<IManagerShareInfos>().UsingFactoryMethod(k => k.Resolve<AppModel>().MngShareInfos));

			// A new reader on each resolve: AppModel.GetFileReportInstance(format, true) asks for one.
			kernel.Register(
				Component.For<IFileLapReport>().ImplementedBy<FileGpsReport>().Named("FileGpsReport").LifestyleTransient(),
				Component.For<IFileLapReport>().ImplementedBy<FileDmgReport>().Named("FileDmgReport").LifestyleTransient(),
				Component.For<IFileLapReport>().ImplementedBy<FileWithDotFacilitiesReport>().Named("FileWithDotFacilitiesReport").LifestyleTransient(),
				Component.For<IFileLapReport>().ImplementedBy<FileIcciReport>().Named("FileIcciReport").LifestyleTransient(),
				Component.For<IFileLapReport>().ImplementedBy<FileWollierReport>().Named("FileWollierReport").LifestyleTransient());
		}
	}
}
