namespace GpsCycleComputer
{
    /// <summary>
    /// A page of SimpleContainerControl that wants to know when it is shown.
    /// </summary>
    public interface OptionsPanel
    {
        void OnShow();
    }
}
