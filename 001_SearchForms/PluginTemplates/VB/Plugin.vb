Imports Zallavio.SearchEngine.Events

''' <summary>
''' Told of each action the search engine raises (see ActionName); e.Configuration is the index's configuration.
''' </summary>
Public Class Plugin
    Public Sub OnAction(ByVal sender As Object, ByVal e As ActionEventArgs)
        If e.ActionData.Name = ActionName.DocumentIndexed Then
            ' e.ActionData.Data is the document just indexed
        End If
    End Sub
End Class
