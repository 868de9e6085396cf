/*
 * View model for a dialog that edits source matrices, reporting its fixed window settings through
 * IDialogOption. The constructor resolves an EegService by id and loads every stored matrix. It
 * selects the requested matrix, or the first one if that id is absent, and captures the active EEG
 * electrodes of the current connection. The save command replaces the shown collection, writes all
 * matrices back through the service and raises HasChanged for the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using DevExpress.Mvvm;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.SrcSetup.ViewModel
{
    public class SourceSetupViewModel : ViewModelBase, IDialogOption
    {
        private DelegateCommand<ObservableCollection<SrcMatrix>> commandSave;
        private EegService m_multiExamService;

        /// <summary>
        /// Every window getter returns a constant, so the dialog always opens normal and resizable
        /// at 1280 by 720 with manual sizing.
        /// </summary>
        public WindowState WindowState
        {
            get { return WindowState.Normal; }
        }
        public ResizeMode ResizeMode
        {
            get { return ResizeMode.CanResize; }
        }
        public WindowStyle WindowStyle
        {
            get { return WindowStyle.SingleBorderWindow; }
        }
        public SizeToContent SizeToContent
        {
            get { return SizeToContent.Manual; }
        }
        public double Width {
            get { return 1280; }
        }
        public double Height
        {
            get { return 720; }
        }

        /// <summary>
        /// Permet de savoir si la matrice a changé
        /// </summary>
        public bool HasChanged { get; private set; }
        /// <summary>
        /// Matrices à montrer sur l'affichage
        /// </summary>
        public ObservableCollection<SrcMatrix> SrcMatrixes
        {
            get { return this.GetProperty(() => SrcMatrixes); ; }
            set { this.SetProperty(() => SrcMatrixes, value); }
        }
        /// <summary>
        /// Matrice actuellement affichée
        /// </summary>
        public Guid SelectedMatrixID
        {
            get { return this.GetProperty(() => SelectedMatrixID); ; }
            set { this.SetProperty(() => SelectedMatrixID, value); }
        }
        /// <summary>
        /// Electrodes actives de la configuration
        /// </summary>
        public List<Electrode> ActiveElectrodes
        {
            get { return this.GetProperty(() => ActiveElectrodes); ; }
            set { this.SetProperty(() => ActiveElectrodes, value); }
        }

        /// <summary>
        /// Command responsible for save modification in database
        /// </summary>
        public DelegateCommand<ObservableCollection<SrcMatrix>> CommandSave
        {
            get
            {
                // The command is created on first access and the same instance is reused
                // afterwards.
                return commandSave ?? (commandSave = new DelegateCommand<ObservableCollection<SrcMatrix>>(this.ExecuteCommandSave));
            }
        }
        /// <summary>
        /// Process to execute to save all changes in database
        /// </summary>
        private void ExecuteCommandSave(ObservableCollection<SrcMatrix> srcMatrixes)
        {
            // The null check throws before any property or database state is touched.
            if (srcMatrixes == null)
            {
                throw new ArgumentException("Error : srcMatrixes is null");
            }

            // A new collection is a different reference, so SetProperty raises its change
            // notification even when the argument is the very collection already shown.
            this.SrcMatrixes = new ObservableCollection<SrcMatrix>(srcMatrixes); //refresh the view
            // The argument's list is saved, not the copy; HasChanged is set only after this call
            // returns, so a throwing save leaves it false.
            this.m_multiExamService.SrcMatrixService.SaveAllMatrixes(srcMatrixes.ToList<SrcMatrix>());
            // on sauvegarde toutes les matrix dans la base de données
            this.HasChanged = true;
        }

        public SourceSetupViewModel(Int32 serviceId,Guid currentMatrixID)
        {
            // The service instance is chosen by serviceId, so every later call in this class goes
            // through that one EegService.
            this.m_multiExamService = IocServiceContainer.GetService<EegService>(serviceId);
            // toutes les matrices disponibles
            this.SrcMatrixes = new ObservableCollection<SrcMatrix>(this.m_multiExamService.SrcMatrixService.GetAllMatrixes());
            // si la matrice d'id currentMatrixId n'existe plus (changement de configuration), on prend la première de la liste par défaut
            if (this.SrcMatrixes.FirstOrDefault(m => m.ID == currentMatrixID) == null) currentMatrixID = this.SrcMatrixes.First().ID;
            // At least one matrix must exist, because First throws on an empty list; e.g. a stale
            // id falls back to the first matrix's ID.
            this.SelectedMatrixID = currentMatrixID;

            // on récupère les électrodes actives
            Connect connect = m_multiExamService.ConnectService.GetConnect();
            // Only electrodes that are both Active and of type Eeg are kept, taken once here and
            // never refreshed.
            this.ActiveElectrodes = connect.Electrodes.Where(currentElec => currentElec.Active && currentElec.Type == ElectrodeType.Monopolar).ToList();
        }
    }
}
