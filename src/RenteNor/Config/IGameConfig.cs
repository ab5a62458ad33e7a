/*
 * Remote game settings: AdManager reads the ad preload switches and interval, and
 * DataTrackingManager reads the tracker switch.
 */
namespace RenteNor.Config
{
    public interface IGameConfig
    {
        string getUserLabel();
        int getLabelRatio();
        int getAdLoadInterval();
        bool shouldPreloadAdBeforeShow();
        bool shouldPreloadAdAfterClose();
        bool shouldPreLoadBeforeCheck();
        bool shouldOpenErrorReport();
        bool shouldOpenDataTracker();
    }
}
