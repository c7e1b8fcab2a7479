/*
 * Names three running states, 1 to 3; the default value 0 is unnamed.
 */
namespace TMImpTympViewLib {
    
    
    public enum TRunningState {
        
        eRS_NotRunning = 1,
        
        eRS_PartComplete = 2,
        
        eRS_Running = 3,
    }
}
