// The tests share one WinForms application, one MVP kernel and one display: they run one at a time.
[assembly: Xunit.CollectionBehavior( DisableTestParallelization = true )]
