/*
 * Holds a sensor's name, connection settings (hostname, port, WLAN interface) and mode, and raises
 * PropertyChanged when a setter receives a value different from the current one. The Id is fixed
 * at construction. The constructor writes the backing fields directly, so building an instance
 * raises no events. Every setter goes through the private string overload, which wraps the name
 * and calls the protected virtual overload.
 */
namespace Syrivo.Sensor;

using System;
using System.ComponentModel;

public class Sensor : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
    
    public Guid Id { get; }

    private string name;
    private string hostname;
    private ushort port;
    private string wlanInterface;
    private SensorMode mode;

    public string Name
    {
        get => name;
        set
        {
            // Equal values, compared by string content, return without raising the event.
            if (value != name)
            {
                name = value;
                OnPropertyChanged("Name");
            }
            
        }
    }
    
    public string Hostname
    {
        get => hostname;
        set
        {
            if (value != hostname)
            {
                hostname = value;
                OnPropertyChanged("Hostname");
            }
            
        }
    }

    public ushort Port
    {
        get => port;
        set
        {
            if (value != port)
            {
                port = value;
                OnPropertyChanged("Port");
            }
            
        }
    }

    public string WlanInterface
    {
        get => wlanInterface;
        set
        {
            if (value != wlanInterface)
            {
                wlanInterface = value;
                OnPropertyChanged("WlanInterface");
            }
            
        }
    }
    
    public SensorMode Mode
    {
        get => mode;
        set
        {
            if (value != mode)
            {
                mode = value;
                OnPropertyChanged("Mode");
            }
            
        }
    }

    public Sensor(Guid id, string name, string hostname, ushort port = 22, string wlanInterface = "", SensorMode mode = SensorMode.Auto)
    {
        // Guid.Empty counts as no id and is replaced by a new one; any other id is kept.
        Id = id != Guid.Empty ? id : Guid.NewGuid();
        this.name = name;
        this.hostname = hostname;
        this.port = port;
        this.wlanInterface = wlanInterface;
        this.mode = mode;
    }

    /// <summary>
    /// Does nothing when there are no subscribers.
    /// </summary>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
    {
        PropertyChanged?.Invoke(this, args);
    }
    
    /// <summary>
    /// Callers pass literal names, so renaming a property means updating its string.
    /// </summary>
    private void OnPropertyChanged(string propertyName)
    {
        OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }
}
