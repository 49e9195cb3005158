' Predefined actions of the plugin. The console stores this text with the chosen call appended,
' e.g. WriteLog "C:\alerts.log","disk full", and the monitoring service runs it.

' Appends one line with the current time to a text file, creating the file when missing.
Sub WriteLog(file, text)
    Dim fso, stream
    Set fso = CreateObject("Scripting.FileSystemObject")
    Set stream = fso.OpenTextFile(file, 8, True)
    stream.WriteLine Now & " " & text
    stream.Close
End Sub
