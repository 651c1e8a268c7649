/*
 * Declares one completion delegate per asynchronous call of the XmlLicenseService proxy, all with
 * the standard sender and AsyncCompletedEventArgs signature; most calls come in a plain and an S
 * form, each with its own delegate. Because the arguments are the base AsyncCompletedEventArgs, a
 * handler of these types sees Error, Cancelled and UserState but no typed result.
 */
namespace com.garravan.Client.WebService.XmlLicenseService {
    using System.ComponentModel;
    
    
    // The handlers of the XmlLicenseService proxy's completion events.
    
    public delegate void UpdateCheckCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    /// <summary>
    /// Though its signature equals UpdateCheckCompletedEventHandler's, this is a separate delegate
    /// type; an instance of one cannot be assigned to the other without wrapping.
    /// </summary>
    public delegate void UpdateCheckSCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void InfoCheckCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void InfoCheckSCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void ValidateRegistrationCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void ValidateRegistrationSCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void RegisterCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void RegisterSCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void UpdateRegistrationCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void UpdateRegistrationSCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    /// <summary>
    /// UpdateActivationFields is the only call here with no S counterpart.
    /// </summary>
    public delegate void UpdateActivationFieldsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void AddCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void AddSCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void UpdateUserDefinedFieldsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    
    public delegate void UpdateUserDefinedFieldsSCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
}
