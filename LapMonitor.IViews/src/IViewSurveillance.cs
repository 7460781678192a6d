/*
 * Surveillance panel whose items are keyed by Guid and drawn, updated or removed with a
 * SurveillanceStatus and a linked layout id. The view raises add, remove, load-layout and
 * layout-link events, the last one carrying two Guids.
 */
using System;
using System.Collections.Generic;

using Atom.Core.EventArguments;
using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IViewSurveillance : IView, IDialogService
{

    event AddItemEventHandler AddAlarm;

    event RemoveItemEventHandler RemoveAlarm;

    event EventHandler<EventArgsOneParameter<Guid>> LoadLayoutAsked;

    event EventHandler<EventArgsTwoParameters<Guid,Guid>> AlarmLayoutLinkChanged;

    Dictionary<Guid,string> ListLayoutDisplayName { get; set; }

    void DrawSurveillance(string name, SurveillanceStatus status, Guid id, Guid linkedLayoutId);

    void ClearAllSurveillance();

    void UpdateSurveillance(Guid id, SurveillanceStatus status, string name, Guid linkedLayoutId);

    void RemoveSurveillance(Guid id);

    void SetReadOnly(bool readOnly);
}
