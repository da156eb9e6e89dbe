#!/bin/sh
# Preparation program of the dynamic sample report Annuel.xml: records the year it was run for.
echo "Préparation du bilan de l'année $1" > preparation.txt
