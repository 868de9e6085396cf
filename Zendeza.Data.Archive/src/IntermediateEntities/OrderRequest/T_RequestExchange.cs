using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zendeza.Data.Archive.IntermediateEntities.OrderRequest
{
    // Tabella nella quale all'uscita del laboratorio vengono messe le richieste, quando viene confermata la richiesta sara' caricato 
    // un record sulla base dati Splus facendo un join ed i campi ID_Patient_SPLUS, ID_Exam_SPLUS
    // e verra' portata a -1 la Request       
    public class T_RequestExchange
    {
        public int IDKeyDB { get; set; }

        public int ID_Patient_SPLUS { get; set; } // ID del paziente nella base dati principale S-Plus		

        public int ID_Exam_SPLUS { get; set; } // ID del Esame nella base dati principale S-Plus Record da prendere per aggiornare l'esame

        public int ID_File_SPLUS { get; set; } // ID del file nella base dati principale S-Plus Record da prendere per aggiornare l'esame associato

        public string IDExam { get; set; }	// Codice esame HIS

        public string IDExamSource { get; set; }  // Codice Indentificativo Sorgente inviato per proce normale =1 per proce drive =2

        public string IDPatient { get; set; } // Codice paziente HIS

        public string ComputerName { get; set; } // Nome del computer terminale di acquisizione

        public string FirstName { get; set; } // Nome paziente

        public string LastName { get; set; }   // Cognome paziente

        public string MaidenName { get; set; } // Nome da nubile

        public string TitlePatient { get; set; } // Titolo Paziente

        public DateTime? BirthDate { get; set; } // Data di nascita paziente da 01/01/1900 a infinito

        public bool? Sex { get; set; }  // sesso maschile true da ( 0 a 1)

        public short? Height { get; set; } // Altezza paziente (cm)

        public short? Weight { get; set; } // Peso paziente (Kg)

        public string Address { get; set; } //Indirizzo paziente

        public string City { get; set; }  // Citta paziente

        public string Province { get; set; } // Provincia Paziente

        public string ZipCode { get; set; } //Codice avviamento postale

        public string Country { get; set; } // Paese Paziente

        public string TelephoneNumber1 { get; set; } //Telefono 1 paziente

        public string TelephoneNumber2 { get; set; } //Telefono 2 paziente

        public string InsuranceNumber { get; set; } //Numero Codice fiscale Paziente

        public string InsuranceCompany { get; set; } // ente Assivurator

        public string PatCode_1 { get; set; } // Codice richiedente paziente

        public string PatCode_2 { get; set; } // Codice2 richiedente paziente

        public string PatHospDepartment { get; set; } // Nome servizio richiedente

        public string PatComment { get; set; } // Commento richiedente

        public string PatTitleDoctor { get; set; } // Titolo richiedente

        public string PatFirstNameDoctor { get; set; } // Nome richiedente 

        public string PatLastNameDoctor { get; set; } // Cognome richiedente

        public bool? PatDoc_Tech { get; set; } // Doc-Tech (1 = dott) (2 = tecn)

        public bool? PatInt_ExtDoctor { get; set; } // = Esterno (0= no 1= si)

        public string PatFree1 { get; set; } // flag utente 

        public string PatFree2 { get; set; } // flag utente

        public string PatMarker { get; set; } // cartella paziente

        public string PatUsed_By { get; set; } // Risorsa che ha fatto il caricamento

        public DateTime? PatRecDate { get; set; } // Data di ricovero paziente

        public byte[] PatPhoto { get; set; } // fototessera 

        public byte[] PatExtra { get; set; } // propieta' particolari

        public int? ExamType { get; set; } // Tipo Esame

        public string ExamCode { get; set; } // Codice Esame

        public string ExamHospDepartment { get; set; } //Servizio esame

        public string TitleTech { get; set; } // Titolo tecnico

        public string FirstNameTech { get; set; } // Nome tecnico

        public string LastNameTech { get; set; } // Cognome tecnico

        public bool? Int_ExtTech { get; set; } // = Esterno (0= no 1= si)

        public string TitleDoctor { get; set; } // Titolo medico refertante

        public string FirstNameDoctor { get; set; } // Nome medico referente

        public string LastNameDoctor { get; set; } //Cognome medico referente

        public bool? Int_ExtDoctor { get; set; } // = Esterno (0= no 1= si)


        public string TitleReqDoctor { get; set; } // Titolo medico richiedente

        public string FirstNameReqDoctor { get; set; } //Nome medico richiedente

        public string LastNameReqDoctor { get; set; } // Cognome medico richiedente

        public bool? Int_ExtReqDoctor { get; set; } // = Esterno (0= no 1= si)

        public bool? ExamRv_1 { get; set; } // Esame refertibile Flag utente 1

        public bool? ExamRv_2 { get; set; } // Esame refertibile Flag utente 2

        public bool? ExamRv_3 { get; set; } // Esame refertibile Flag utente 3

        public bool? ExamRv_4 { get; set; } // Esame refertibile Flag utente 4

        public bool? ExamRv_5 { get; set; } // Esame refertibile Flag utente 5

        public bool? ExamRv_6 { get; set; } // Esame refertibile Flag utente 6

        public bool? ExamRv_7 { get; set; } // Esame refertibile Flag utente 7

        public bool? ExamRv_8 { get; set; } // Esame refertibile Flag utente 8

        public string ExamMarker { get; set; } // Cartella esame

        public string ExamComment { get; set; } // Commento esame

        public string ExamPath { get; set; } // percorso SD card

        public DateTime? FileDate { get; set; } // Data acquisizione esame

        public int? FileDuration { get; set; } // Durata acquisizione esame in sec.

        public string FilePath_Local { get; set; } // Percorso base dati S-plus

        public string FilePath_Archive { get; set; } // Percorso Archivio corrente

        public string FileStorage { get; set; } // Percorso Archivio corrente 

        public DateTime? FileDateLastModify { get; set; } // Data ultima modifica file

        public int? FileLen { get; set; } // lunghezza del file

        public string FileComment { get; set; } // Commento del file acquisito

        public string FileUsed_By { get; set; } // Risorsa che ha fatto il caricamento

        public byte[] ExamExtra { get; set; } // propieta' particolari

        public string Request0 { get; set; }

        public string Request1 { get; set; }  // Tipo di richiesta (colonna)

        public string Request2 { get; set; } // Tipo di richiesta (colonna)

        public string Request3 { get; set; } // Tipo di richiesta (colonna)

        public string Request4 { get; set; } // Tipo di richiesta (colonna)

        public string Request5 { get; set; } // Tipo di richiesta (colonna)

        public string Request6 { get; set; } // Tipo di richiesta (colonna)

        public string Request7 { get; set; } // Tipo di richiesta (colonna)

        public string Request8 { get; set; } // Tipo di richiesta (colonna)

        public string Request9 { get; set; } // Tipo di richiesta (colonna)

        public DateTime? RequestDate { get; set; } // Data richiesta 

        public DateTime? RequestTime { get; set; } // Ora richiesta

        public DateTime? ScheduleDate { get; set; } // Data Scheduler/check appuntamento

        public DateTime? ScheduleTime { get; set; } // Ora Scheduler/check appuntamento

        public DateTime? CancelDate { get; set; } // Data Cancellazione appuntamento 

        public DateTime? CancelTime { get; set; } // Ora Cancellazione appuntamento 

        public DateTime? RecordingDate { get; set; } // Data inizio esame

        public DateTime? RecordingTime { get; set; } // Ora inizio esame

        public DateTime? ReviewDate { get; set; } // Data fine esame

        public DateTime? ReviewTime { get; set; } // Ora fine esame

        public DateTime? ReportingDate { get; set; } // Data Compilazione referto

        public DateTime? ReportingTime { get; set; } // Ora Compilazione referto

        public DateTime? CloseJobDate { get; set; } // Data Chiusura esame

        public DateTime? CloseJobTime { get; set; } // Ora Chiusura esame

        public bool? ScheduleFlag { get; set; } // Flag (esame eseguito E/but no S)

        public bool? CancelFlag { get; set; } // Flag (esame Cancellato, no eseguito)

        public bool? RecordingFlag { get; set; } // Flag (esame eseguito E)

        public bool? ReviewFlag { get; set; } // Flag (esame eseguito E)

        public bool? ReportingFlag { get; set; } // Flag (9-16) Esame refertato (F9=0 no 1 = si)

        public bool? ReportDataFlag { get; set; } // Flag (9-16) Esame refertato (F9=0 no 1 = si)

        public bool? CloseJobFlag { get; set; } // Flag (9-16) Esame refertato (F9=0 no 1 = si)

        public string LastFieldUpdated { get; set; } // Ultimo modulo aggiornato x il record corrente

        public DateTime? DateLastUpdate { get; set; } // Data ultimo aggiornamento di stato di F9

        public DateTime? TimeLastUpdate { get; set; } // Ora ultimo aggiornamento di stato di F9

        public string ImageFormat { get; set; } // Formato dell'immagine report da esportare come RadVu/BMP/JPG/rtf

        public byte[] ReportImage { get; set; } // Immagine report campo BLOB campo binario

        public string ReportText { get; set; } // Testo report export per RIS 

        public string TestData { get; set; } // Test esterno inserito da sorgente

        public string Free0 { get; set; } // libero 0 - Data del referto (formato: giorno e ora di acquisizione)

        public string Free1 { get; set; } // libero 1 - Location/Area dell'esame

        public string Free2 { get; set; } // libero 2

        public string Free3 { get; set; } // libero 3

        public string Free4 { get; set; } // libero 4

        public string Free5 { get; set; } // libero 5

        public string Free6 { get; set; } // libero 6

        public string Free7 { get; set; } // libero 7

        public string Free8 { get; set; } // libero 8

        public string Free9 { get; set; } // libero 9

        public T_RequestExchange()
        {
            ID_Patient_SPLUS = -1;
            ID_Exam_SPLUS = -1;
            ID_File_SPLUS = -1;
        }

    }
}
