/*
 * Base view model that gives every entity a Guid identity with change notification.
 */
using Sylenix.CS.Models;
using System;
using System.Text.Json.Serialization;

namespace BraviTra.Core.ViewModels.Server.Abstract {
  public abstract class Entity : NotifyPropertyChanged {
    #region Variables

    Guid id;

    #endregion

    #region Constructors

    /// <summary>
    /// Each new instance gets a fresh random ID, which the public setter can later replace.
    /// </summary>
    protected Entity() : base() {
      this.ID = Guid.NewGuid();
    }

    #endregion

    #region Properties

    public Guid ID { get => id; set => SetProperty(ref id, value); }

    #endregion
  }
}
